/*
 * Whether an animation mix is fading in or out.
 */
namespace Spine {
	public enum MixDirection {
		In,
		Out
	}
}
