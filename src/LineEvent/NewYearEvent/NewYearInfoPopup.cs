/*
 * Declares the New Year info popup, with all of its behaviour inherited from UISpecialEventPopup.
 */
namespace LineEvent.NewYearEvent {
   public class NewYearInfoPopup : UISpecialEventPopup {
   }
}
