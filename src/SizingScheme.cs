/*
 * Parses "name-value" tokens into six sizing strings keyed by short codes, and writes them back
 * out in the same token form. The constructor splits each token and hands it to AddValue. ToString
 * writes only the non-empty fields, in a fixed order. ConvertNameToDisplayName turns a code into a
 * label.
 */
using System.Collections.Generic;
using System.Linq;

namespace Preflop_Mage
{
    /// <summary>
    /// A class for saving sizing info, like open raise and 3bet sizings
    /// </summary>
    public class SizingScheme
    {
        public string RFI = "";
        public string _3bet = "";
        public string _4bet = "";
        public string _5betPos = "";
        public string Type = "";
        public string SQZ = "";  // Squeeze sizing

        public SizingScheme(List<string> sizings)
        {
            foreach (string s in sizings)
            {
                // "or-2.5" gives name "or" and value "2.5". A token with no dash yields the whole
                // token as both name and value. Any middle parts of "a-b-c" are dropped.
                string[] split = s.Split('-');
                string name = split.First();
                string value = split.Last();
                AddValue(name, value);
            }
        }

        private void AddValue(string name, string value)
        {
            // Unknown codes are ignored, and a repeated code keeps its last value.
            switch (name)
            {
                case "or":
                    RFI = value;
                    break;
                case "3b":
                    _3bet = value;
                    break;
                case "4b":
                    _4bet = value;
                    break;
                case "5bp":
                    _5betPos = value;
                    break;
                case "tp":
                    Type = value;
                    break;
                case "sqz":
                    SQZ = value;
                    break;
            }
        }

        public static string ConvertNameToDisplayName(string name)
        {
            string result = name;

            // "3b", "4b" and unknown codes are returned unchanged.
            switch (name)
            {
                case "or":
                    result = "RFI";
                    break;
                case "5bp":
                    result = "5-bettor";
                    break;
                case "tp":
                    result = "Type";
                    break;
                case "sqz":
                    result = "SQZ";
                    break;     
            }

            return result;
        }

        public override string ToString()
        {
            string _out = "";

            // The vals and labels arrays must stay index-aligned with each other and with the
            // codes in AddValue.
            var vals = new string[] { RFI, _3bet, _4bet, _5betPos, Type, SQZ };
            var labels = new string[] { "or", "3b", "4b", "5bp", "tp", "sqz" };
            
            for(int i=0; i < vals.Length; i++)
            {
                // Fields holding "" are left out of the output.
                if (vals[i] != "")
                {
                    _out += labels[i] + "-" + vals[i] + " ";
                }
            }

            return _out.Trim();
        }

    }
}
