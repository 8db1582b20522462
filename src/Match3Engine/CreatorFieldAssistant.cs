using System.Collections.Generic;

namespace Match3Engine
{
    /// <summary>
    /// The level creator's field: the play field plus what the editor keeps while a level is
    /// drawn (changed flag, gnomes, big pieces, portal keys and transporter lines). currentLevel
    /// is the level opened in the creator, -1 when none.
    /// </summary>
    public class CreatorFieldAssistant : FieldAssistant
    {
        public class TransportLine
        {
            public int x;
            public int y;
            public Side from;
            public Side to;
        }

        public static new CreatorFieldAssistant main;
        public static int currentLevel = -1;
        public static string currentAbGroup = "";

        public bool Ischanged;
        public int portalsKey;
        public List<Gnome> allGnomes = new List<Gnome>();
        public List<Match3Level.Beehive> allBeehives = new List<Match3Level.Beehive>();
        public List<Match3Level.BigToy> allBigToys = new List<Match3Level.BigToy>();
        public TransportLine[,] transporterLines;

        protected override void Awake()
        {
            base.Awake();
            main = this;
        }
    }
}
