namespace Business
{
    /// <summary>
    /// Business whose action can be taken maxCount times a day; the count starts again on the
    /// next (local) day.
    /// </summary>
    public class DailyActionBusiness : BusinessItem
    {
        public int maxCount;
        public int count;
        public int day;

        public void Init(string name, int maxLvl, int price, int maxCount, BusinessItem.BuildType buildType, BusinessItem.State state, SoftCurrencyType currencyType, BusinessItem.Type type)
        {
            this.name = name;
            this.maxLvl = maxLvl;
            this.price = price;
            this.maxCount = maxCount;
            this.buildType = buildType;
            this.state = state;
            this.currencyType = currencyType;
            this.type = type;
            InitPrefab();
        }

        private void CheckDay()
        {
            int today = DateTimeUtils.GetCurrentTime() / 86400;
            if (day != today)
            {
                day = today;
                count = 0;
            }
        }

        public override bool Ready()
        {
            CheckDay();
            return state == State.Built && count < maxCount;
        }

        public override void Action()
        {
            // Only a ready business counts a use; the analytics call is made either way.
            if (Ready())
                count++;
            base.Action();
        }

        public override string GetCloudInfo()
        {
            CheckDay();
            return string.Format("{0}/{1}", maxCount - count, maxCount);
        }

        public override void CloudAction()
        {
            Action();
        }
    }
}
