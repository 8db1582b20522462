/*
 * Three Goods subclasses carrying counts: extra time, a bundle of moves, added time and booster
 * counts, and a count of returned lizards.
 */
namespace Match3Engine
{
    public class ExtraTime : Goods
    {
        public int Count;
    }
}

namespace Match3Engine
{
	public class ExtraBundle : Goods
	{
		public int MovesCount;
		public float TimeAdd;
		public int BombLineCount;
		public int BombCrossCount;
		public int TornadoCount;
		public int LassoCount;
		public int TimerBombMoves;
	}
}

namespace Match3Engine
{
    public class ReturnLizards : Goods
    {
        public int Count;
    }
}
