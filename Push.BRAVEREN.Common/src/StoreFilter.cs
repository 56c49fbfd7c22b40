/*
 * StoreFilter is one JSON filter condition with a property, an operator and a value, where setting
 * Operator validates and normalizes it.
 */
using System;
using System.ComponentModel;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace Push.BRAVEREN.Common
{
    [Serializable]
    public class StoreFilter
    {
        [JsonProperty("property")]
        public string Property;

        private string op;
        [JsonProperty("operator")]
        public string Operator
        {
            get
            {
                return op;
            }
            set
            {
                // Null or empty is stored unchanged and skips the check. Anything else is
                // lowercased and must be one of the listed operators, or WarningException is
                // thrown; this also happens during JSON deserialization, since the setter runs
                // then.
                bool isEmpty = string.IsNullOrEmpty(value);
                this.op = isEmpty ? value : value.ToLower();
                if (!isEmpty)
                {
                    if (!this.op.In(new string[] { "<", ">", "<=", ">=", "=", "!=", "<>", "in", "notin", "like", "isempty", "isnotempty" }))
                    {
                        throw new WarningException("illegal filter operator {0}", value);
                    }
                    // != is stored as <> and notin as not in, so NotIn ends as not in and LIKE as
                    // like.
                    if (this.op == "!=")
                    {
                        this.op = "<>";
                        return;
                    }
                    else if (this.op == "notin")
                    {
                        this.op = "not in";
                    }
                }
            }
        }
        [JsonProperty("value")]
        public JToken Value;
    }
}
