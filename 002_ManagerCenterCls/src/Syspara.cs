/*
 * Holds one system parameter as a name and value string pair, with plain get/set properties and no
 * validation.
 */
namespace ManagerCenter.Cls
{
    public class Syspara
    {
        private string name;
        private string value;
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }
        public string Value
        {
            get { return this.value; }
            set { this.value = value; }
        }
    }
}
