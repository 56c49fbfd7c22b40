/*
 * Defines the query parameter kinds that render themselves into SQL text. Each ToSqlString asks
 * the formatter for a placeholder name, registers a database parameter under it unless one with
 * that name already exists, and returns the placeholder for the caller to splice into the
 * statement. Value and Instead parameters convert assigned values through VHelper.ToVal, Multi
 * parameters expand into one placeholder per element, and Extern parameters emit a placeholder
 * without carrying any value. JsonParameter is the serialized form produced by ToJson, and
 * BuildParameter turns it back into the matching kind by its class name.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Push.Core;
using Push.Utils;

namespace Push.Data.Query
{


    [Serializable]
    public class AvailParameter : ValueParameter
    {
        /// <summary>
        /// Overrides Available to true whatever the value, including null or an empty string; value
        /// conversion and SQL output come from ValueParameter.
        /// </summary>
        public AvailParameter(string name, VType type) : base(name, type)
        {
        }

        public override bool Available => true;
    }


    [Serializable]
    public class ExternParameter : IParameter
    {
        public ExternParameter(string name)
        {
            this.Name = name;
        }


        /// <summary>
        /// Has no value of its own: reading or writing Value throws NotSupportedException, so code
        /// that handles parameters generically must not touch Value on this kind.
        /// </summary>
        public object Value
        {
            get => throw new NotSupportedException();
            set => throw new NotSupportedException();
        }

        public string Name
        {
            get;
        }

        public bool Available => true;

        /// <summary>
        /// Returns only the formatted name and adds nothing to parameters, so the value for that
        /// name is not provided here.
        /// </summary>
        public string ToSqlString(DbParameterCollection parameters, ISqlFormatter fmt)
        {
            return fmt.ParameterFormat(this.Name);
        }

        public JsonParameter ToJson()
        {
            return new JsonParameter
            {
                Class = this.GetType().Name,
                Name = this.Name
            };
        }

        public override string ToString()
        {
            return Fmt.Format(R.G(105005001, "参数[{0}]：系统在执行语句前自动赋值"), this.Name);
        }
    }

    [Serializable]
    public class InsteadParameter : BaseParameter
    {
        //
        //  构造
        //
        public InsteadParameter(string name) : base(name, VType.ST)
        {
        }


        //
        //	Value访问器中，用于验证、确定类型
        //
        protected override void SetValue(object value)
        {
            // Converts to the string type fixed by the constructor.
            this.rawValue = VHelper.ToVal(this.Type, value);
        }

        //
        //  DispValue 
        //
        protected override string DispValue()
        {
            if(Value.IsNotNull())
            {
                return Convert.ToString(this.Value);
            }
            return null;
        }


        //
        //  判断参数可用性
        //
        public override bool Available => VHelper.ToString(this.Value).IsNotEmpty();


        //
        //  尝试将当前参数转换为一个SqlString参数，如果添加到了parameters，则返回命名
        //
        public override string ToSqlString(DbParameterCollection parameters, ISqlFormatter fmt)
        {
            // The alias comes from fmt.Naming; if a parameter with the resulting name is already
            // registered, it is reused and this parameter's value is not added again.
            string parameterName = fmt.ParameterFormat(fmt.Naming.GetAlias(this));

            if(!parameters.Exists(parameterName))
            {
                parameters.Add(SqlUtils.ToParameter(
                    parameterName,
                    this.Type,
                    this.Value)
                );
            }

            return parameterName;
        }


        //
        //  Puts the value in place of @Name in a SQL text, only where the whole name stands
        //
        public string ReplaceIn(string sql)
        {
            // Regex.Escape keeps the name literal and (?!\w) stops a match inside a longer name:
            // with Name "Id" and Value 5, "a=@Id or b=@Idx" becomes "a=5 or b=@Idx". The evaluator
            // inserts the value text as is, so a null value becomes an empty string and a "$" in
            // the value is not read as a substitution.
            return Regex.Replace(sql, string.Format(@"@{0}(?!\w)", Regex.Escape(this.Name)), m => string.Format("{0}", this.Value));
        }
    }


    public class JsonParameter
    {
        public string Class
        {
            get; set;
        }
        public string Name
        {
            get; set;
        }
        public VType Type
        {
            get; set;
        }
        public object Value
        {
            get; set;
        }
        public object[] MultiValues
        {
            get; set;
        }

        public IParameter BuildParameter()
        {
            // Compares Class against each type's simple name; an unmatched Class falls back to a
            // ValueParameter through the final return.
            if(this.Class.IsEqual(typeof(ValueParameter).Name))
            {
                return new ValueParameter(this.Name, this.Type) { Value = this.Value };
            }
            else if(this.Class.IsEqual(typeof(AvailParameter).Name))
            {
                return new AvailParameter(this.Name, this.Type) { Value = this.Value };
            }
            else if(this.Class.IsEqual(typeof(ExternParameter).Name))
            {
                return new ExternParameter(this.Name);
            }
            else if(this.Class.IsEqual(typeof(InsteadParameter).Name))
            {
                return new InsteadParameter(this.Name) { Value = this.Value };
            }
            else if(this.Class.IsEqual(typeof(MultiParameter).Name))
            {
                // Only the Multi kind restores MultiValues, and the Extern kind ignores Type and
                // Value.
                return new MultiParameter(this.Name, this.Type) { MultiValues = this.MultiValues };
            }

            return new ValueParameter(this.Name, this.Type) { Value = this.Value };
        }
    }


    [Serializable]
    public class MultiParameter : BaseParameter
    {
        public MultiParameter(string name, VType type) : base(name, type)
        {
        }

        public object[] MultiValues
        {
            get
            {
                return this.rawValue as object[];
            }
            set
            {
                // Converts each element to the parameter type; a null or empty array leaves an
                // empty array rather than null.
                var list = new List<object>();
                if(value.IsNotEmpty())
                {
                    foreach(var mulValue in value)
                    {
                        list.Add(VHelper.ToVal(this.Type, mulValue));
                    }
                }
                this.rawValue = list.ToArray();
            }
        }

        //
        //	Value访问器中，用于验证、确定类型
        //
        protected override void SetValue(object value)
        {
            // A null value is ignored and the earlier values stay; a single non-array value
            // becomes a one-element list, so Value = 5 and Value = new object[] { 5 } end up the
            // same.
            if(value != null)
            {
                if(value is object[])
                {
                    this.MultiValues = value as object[];
                }
                else
                    this.MultiValues = new[] { value };
            }
        }
        //
        //  DispValue 
        //
        protected override string DispValue()
        {
            // Null elements show as empty entries: values 1, null, 3 give "1, , 3".
            var list = new List<string>();
            if(this.MultiValues.IsNotEmpty())
            {
                foreach(var rawValue in this.MultiValues)
                {
                    if(rawValue.IsNotNull())
                    {
                        list.Add(Convert.ToString(rawValue));
                    }
                    else
                        list.Add(null);
                }
            }

            return String.Join(", ", list.ToArray());
        }



        public override bool Available
        {
            get
            {
                // True as soon as one element is non-null and, for the string type, non-empty; an
                // empty list, or one holding only nulls or empty strings, is not available.
                if(this.MultiValues.IsNotEmpty())
                {
                    foreach(var rawValue in this.MultiValues)
                    {
                        var availableValue = rawValue.IsNotNull();
                        if(availableValue && this.Type == VType.ST)
                        {
                            availableValue = !((string)rawValue).IsEmpty();
                        }

                        if(availableValue)
                            return true;
                    }
                }
                return false;
            }
        }

        //
        //  尝试将当前参数转换为一个SqlString参数，如果添加到了parameters，则返回命名
        //
        public override string ToSqlString(DbParameterCollection parameters, ISqlFormatter fmt)
        {
            // i numbers the elements so each gets its own alias from GetAlias(this, i); three
            // values give three placeholders joined by fmt.Separator.Element, and an empty list
            // yields an empty string.
            var i = 0;
            var list = new List<string>();

            if(this.MultiValues.IsNotEmpty())
            {
                foreach(var rawValue in this.MultiValues)
                {
                    string parameterName = fmt.ParameterFormat(fmt.Naming.GetAlias(this, i++));
                    if(!parameters.Exists(parameterName))
                    {
                        parameters.Add(SqlUtils.ToParameter(
                            parameterName,
                            this.Type,
                            rawValue)
                        );
                    }

                    list.Add(parameterName);
                }
            }

            return String.Join(fmt.Separator.Element, list.ToArray());
        }
        public override JsonParameter ToJson()
        {
            // Adds MultiValues to the base JSON so BuildParameter can rebuild the list.
            var json = base.ToJson();
            json.MultiValues = this.MultiValues;
            return json;
        }
    }

    [Serializable]
    public class QueryParameters : NamedCollection<IParameter>
    {
    }


    [Serializable]
    public class ValueParameter : BaseParameter
    {
        //
        //  构造
        //
        public ValueParameter(string name, VType type) : base(name, type)
        {
        }


        //
        //	Value访问器中，用于验证、确定类型
        //
        protected override void SetValue(object value)
        {
            this.rawValue = VHelper.ToVal(this.Type, value);
        }

        //
        //  DispValue 
        //
        protected override string DispValue()
        {
            if(Value.IsNotNull())
            {
                return Convert.ToString(this.Value);
            }
            return null;
        }


        //
        //  判断参数可用性
        //
        public override bool Available
        {
            get
            {
                // Null is unavailable for every type, and for the string type an empty string is
                // unavailable too.
                var availableValue = this.Value.IsNotNull();
                if(availableValue && this.Type == VType.ST)
                {
                    availableValue = !((string)this.Value).IsEmpty();
                }
                return availableValue;
            }
        }


        //
        //  尝试将当前参数转换为一个SqlString参数，如果添加到了parameters，则返回命名
        //
        public override string ToSqlString(DbParameterCollection parameters, ISqlFormatter fmt)
        {
            // Same naming and reuse rule as the Instead kind: an already registered name keeps its
            // first value.
            string parameterName = fmt.ParameterFormat(fmt.Naming.GetAlias(this));

            if(!parameters.Exists(parameterName))
            {
                parameters.Add(SqlUtils.ToParameter(
                    parameterName,
                    this.Type,
                    this.Value)
                );
            }

            return parameterName;
        }
    }
}
