/*
 * Flag bits combine: OnlyTranslation is 7, which is NoRotationOrReflection plus
 * NoScaleOrReflection (1 + 6).
 */
using System;

namespace Spine {
	[Flags]
	public enum TransformMode {
		Normal = 0,
		OnlyTranslation = 1 + 2 + 4,
		NoRotationOrReflection = 1,
		NoScale = 2,
		NoScaleOrReflection = 2 + 4
	}
}
