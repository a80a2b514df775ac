using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;

namespace WinAutomation.Shared.Runtime
{
    /// <summary>
    /// The persistent variables of a job as XML, one Variable element each, with the values
    /// encrypted for the current user when asked.
    /// </summary>
    public class SerializedVariablesCollection
    {
        private const string NumberType = "Number";

        /// <summary>
        /// The XML of the named variables and their values.
        /// </summary>
        public string CollectionInXml { get; private set; }

        /// <summary>
        /// Serializes the variables named in names, taken from variables.
        /// </summary>
        public SerializedVariablesCollection(IDictionary<string, object> variables, string[] names, bool encrypt)
        {
            CollectionInXml = new XElement("Variables", names.Select(name =>
            {
                object value = variables[name];
                string text = Convert.ToString(value, CultureInfo.InvariantCulture);
                if (encrypt)
                {
                    text = Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(text), null, DataProtectionScope.CurrentUser));
                }
                return new XElement("Variable", new XAttribute("Name", name), new XAttribute("Type", value is decimal ? NumberType : "Text"), text);
            })).ToString();
        }

        /// <summary>
        /// Puts each variable saved in the XML of a collection back into variables.
        /// </summary>
        public static void Restore(string collectionInXml, IDictionary<string, object> variables, bool encrypted)
        {
            foreach (XElement element in XElement.Parse(collectionInXml).Elements("Variable"))
            {
                string text = element.Value;
                if (encrypted)
                {
                    text = Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(text), null, DataProtectionScope.CurrentUser));
                }
                variables[(string)element.Attribute("Name")] = (string)element.Attribute("Type") == NumberType ? (object)decimal.Parse(text, CultureInfo.InvariantCulture) : text;
            }
        }
    }
}
