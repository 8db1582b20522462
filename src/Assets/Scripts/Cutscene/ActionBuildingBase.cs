namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Base of the actions that work on one building, named by BuildingName.
    /// </summary>
    public class ActionBuildingBase : ActionBase
    {
        public string BuildingName;

        /// <summary>
        /// The building of that name on the current location, or null.
        /// </summary>
        public Building Building
        {
            get { return GameController.Instance.Locations.GetBuildingByName(BuildingName); }
        }
    }
}
