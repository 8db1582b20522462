// Stand-in for DOTween's plug-in option structs (DG.Tweening.Plugins.Options): they only name the third
// type argument of TweenerCore, as in DOTween; no option is read.
namespace DG.Tweening.Plugins.Options
{
    public struct NoOptions { }

    public struct FloatOptions { }

    public struct VectorOptions { }

    public struct ColorOptions { }

    public struct QuaternionOptions { }

    public struct PathOptions { }
}
