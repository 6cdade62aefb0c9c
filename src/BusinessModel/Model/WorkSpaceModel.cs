namespace Business.BusinessModel.Model
{
    /// <summary>
    /// A workspace (project) and the root group map of its maps.
    /// </summary>
    public class WorkSpaceModel
    {
        public string identifier;
        public string name;
        public string rootFileIdentifier;
        public MapModel rootFileModel;
    }
}
