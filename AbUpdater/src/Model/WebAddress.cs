namespace AbUpdater.Model {
    /// <summary>
    /// A download address of the update: its name and its URL.
    /// </summary>
    public class WebAddress {
        public string Name {
            get {
                return name;
            }
            set {
                name = value;
            }
        }
        public string Url {
            get {
                return url;
            }
            set {
                url = value;
            }
        }
        private string name = "";
        private string url = "";
    }
}
