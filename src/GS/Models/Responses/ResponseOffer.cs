/*
 * Offer configuration sent by the server. It holds identity and display fields, the product key
 * and its predecessor, and rewards. It also holds targeting data: segments, build-number and level
 * bounds, spending bounds, a day schedule and start/end values. Every field binds to a short wire
 * key through DataMember, and that key, not the C# name, must match the payload. The nested
 * Segment contract is also used by ResponseLootbox, so changing its keys affects both replies.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GS.Models.Responses
{
    [DataContract]
    public class ResponseOffer
    {
        [DataMember(Name = "id")]
        public string Id;

        [DataMember(Name = "title")]
        public string Title;
        
        [DataMember(Name = "priority")]
        public int Priority;

        [DataMember(Name = "location")]
        public string Location;

        [DataMember(Name = "asset")]
        public string Asset;

        [DataMember(Name = "group")]
        public string Group;

        [DataMember(Name = "productKey")]
        public ProductKey ProductKey;

        [DataMember(Name = "previous")]
        public ProductKey PreviousProductKey;

        /// <summary>
        /// Each Reward pairs an item id with an integer amount.
        /// </summary>
        [DataMember(Name = "rewards")]
        public List<Reward> Rewards;

        [DataMember(Name = "segments")]
        public List<Segment> Segments;
        
        [DataMember(Name = "ab")]
        public string[] AB;

        [DataMember(Name = "percent")]
        public int Percent;

        [DataMember(Name = "once")]
        public bool Once;

        /// <summary>
        /// The wire keys since and max bind to MinBuildNumber and MaxBuildNumber; renaming the
        /// fields is harmless, but the Name strings must stay.
        /// </summary>
        [DataMember(Name = "since")]
        public int MinBuildNumber;

        [DataMember(Name = "max")]
        public int MaxBuildNumber;
        
        [DataMember(Name = "purchased")]
        public string Purchased;

        /// <summary>
        /// Short keys such as lvlf, mdwp and dwpfl map to descriptive field names, and only the
        /// Name string ties each one to the payload.
        /// </summary>
        [DataMember(Name = "lvlf")]
        public int MinLevel;
        
        [DataMember(Name = "mdwp")]
        public int MinDaysWithoutPurchase;

        [DataMember(Name = "dwpfl")]
        public int DaysWithoutPurchaseFromLaunch;
        
        /// <summary>
        /// WastedMoneyFrom and WastedMoneyTo form a from/to pair of integers.
        /// </summary>
        [DataMember(Name = "wmf")]
        public int WastedMoneyFrom;
        
        [DataMember(Name = "wmt")]
        public int WastedMoneyTo;
        
        [DataMember(Name = "schedule")]
        public DaysSchedule Schedule;
        
        /// <summary>
        /// Start and End are int here, unlike the long start and end values of ResponseEvent.
        /// </summary>
        [DataMember(Name = "start")]
        public int Start;
        
        [DataMember(Name = "end")]
        public int End;
        
        [DataMember(Name = "v")]
        public int Version;
        
        /// <summary>
        /// Targeting segment made of paired min/max integer bounds plus an IsDepositor flag;
        /// ResponseLootbox references this same class.
        /// </summary>
        [DataContract]
        public class Segment
        {
            [DataMember(Name = "id")]
            public string Id;
            
            [DataMember(Name = "isDepositor")]
            public bool IsDepositor;
            
            [DataMember(Name = "ldtmin")]
            public int LastDepositTimeMin;
            
            [DataMember(Name = "ldtmax")]
            public int LastDepositTimeMax;
            
            [DataMember(Name = "ldvmin")]
            public int LastDepositValueMin;
            
            [DataMember(Name = "ldvmax")]
            public int LastDepositValueMax;
            
            /// <summary>
            /// The keys mdvmin and mdvmax bind to MaxDepositValueFrom and MaxDepositValueTo, so the
            /// wire names and field names differ.
            /// </summary>
            [DataMember(Name = "mdvmin")]
            public int MaxDepositValueFrom;
            
            [DataMember(Name = "mdvmax")]
            public int MaxDepositValueTo;
            
            [DataMember(Name = "regmin")]
            public int DaysFromRegistrationMin;
            
            [DataMember(Name = "regmax")]
            public int DaysFromRegistrationMax;
            
            [DataMember(Name = "lvlmin")]
            public int LevelMin;
            
            [DataMember(Name = "lvlmax")]
            public int LevelMax;
        }

        [DataContract]
        public class Reward
        {
            [DataMember(Name = "id")]
            public string Id;
            
            [DataMember(Name = "amount")]
            public int Amount;
        }
    }
}
