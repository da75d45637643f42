namespace AbUpdater.Model {
    /// <summary>
    /// One entry of a settings category: the setting's name and its value.
    /// </summary>
    public class NameValuePair {
        public string Name {
            get {
                return name;
            }
            set {
                name = value;
            }
        }
        public string Value {
            get {
                return value;
            }
            set {
                this.value = value;
            }
        }
        private string name = "";
        private string value = "";
    }
}
