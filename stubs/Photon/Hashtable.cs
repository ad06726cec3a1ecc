// Stand-in for ExitGames.Client.Photon.Hashtable (Photon's property table): a Dictionary<object, object>
// whose indexer answers null for a missing key instead of throwing, as the Photon client's table does.
using System.Collections.Generic;
using System.Text;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
        public Hashtable()
        {
        }

        public new object this[object key]
        {
            get
            {
                object value;
                if (key != null && TryGetValue(key, out value))
                {
                    return value;
                }
                return null;
            }
            set { base[key] = value; }
        }

        public override string ToString()
        {
            StringBuilder text = new StringBuilder("{");
            foreach (KeyValuePair<object, object> entry in this)
            {
                if (text.Length > 1)
                {
                    text.Append(", ");
                }
                text.Append(entry.Key).Append('=').Append(entry.Value == null ? "null" : entry.Value.ToString());
            }
            return text.Append('}').ToString();
        }
    }
}
