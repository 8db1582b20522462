/*
 * Timed business with no extra behaviour. Init fills the fields and loads the prefab. The cloud
 * text is empty. Action and CloudAction only forward to the base analytics calls.
 */
namespace Business
{
    public class TimedActionBusiness : TimedBusinessItem
    {
        public TimedActionBusiness()
        {
        }

        /// <summary>
        /// Virtual so the ad subclass can adjust the timer. InitPrefab runs last because it needs
        /// the name.
        /// </summary>
        public virtual void Init(string name, int[] time, int maxLvl, int price, BusinessItem.BuildType buildType, BusinessItem.State state, SoftCurrencyType currencyType, BusinessItem.Type type)
        {
            this.name = name;
            this.price = price;
            this.maxLvl = maxLvl;
            this.time = time;
            this.buildType = buildType;
            this.state = state;
            this.currencyType = currencyType;
            this.type = type;
            InitPrefab();
        }

        public override void Action()
        {
            base.Action();
        }

        public override string GetCloudInfo()
        {
            return string.Empty;
        }

        public override void CloudAction()
        {
            base.CloudAction();
        }
    }
}
