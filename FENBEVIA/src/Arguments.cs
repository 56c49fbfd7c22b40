/*
 * Parses command-line tokens into a case-insensitive map from option name to string value, read
 * back through the indexer. A token is split into prefix, name and inline value. When an option is
 * still waiting and the token has no leading dash or slash, the whole token becomes that option's
 * value. An option that never gets a value is stored as "true", and the first value seen for a
 * name wins.
 */
using System;
using System.Collections.Specialized;
using System.Text.RegularExpressions;

namespace FENBEVIA
{
    public class Arguments
    {
        StringDictionary _parameters;

        public Arguments(string[] args)
        {
            _parameters = new StringDictionary();
            // Splits on a leading "-", "--" or "/" and on "=" or ":". With the limit of 3,
            // "/sample:20" gives "", "sample", "20" and "-verbose" gives "", "verbose".
            Regex _regex = new Regex(@"^-{1,2}|^/|=|:",
                RegexOptions.IgnoreCase | RegexOptions.Compiled);

            // Removes one optional quote from each end, so 'abc' or "abc" comes out as abc.
            Regex _remover = new Regex(@"^['""]?(.*?)['""]?$",
                RegexOptions.IgnoreCase | RegexOptions.Compiled);
            // Name of an option still waiting for a value, or null.
            string _lasParameter = null;
            foreach (string paramterWithSeparator in args)
            {
                //check for an option setting like /sample:20 
                string[] parts = (_lasParameter != null && !paramterWithSeparator.StartsWith("-") && !paramterWithSeparator.StartsWith("/"))
                    ? new string[] { paramterWithSeparator }
                    : _regex.Split(paramterWithSeparator, 3);
                switch (parts.Length)
                {
                    //Found a value(for the last option) like /sample 20
                    case 1:
                        // A bare value with no waiting option is dropped.
                        if (_lasParameter != null)
                        {
                            if (!_parameters.ContainsKey(_lasParameter))
                            {
                                parts[0] = _remover.Replace(parts[0], "$1");
                                _parameters.Add(_lasParameter, parts[0]);
                            }
                            _lasParameter = null;
                        }
                
                        break;
                    case 2:
                        if (_lasParameter != null)
                        {
                            if (!_parameters.ContainsKey(_lasParameter))
                            {
                                _parameters.Add(_lasParameter, "true");
                            }
                        }
                        // The previous waiting option has been stored as "true" above; this one
                        // now waits for the next token.
                        _lasParameter = parts[1];
                        break;
                    case 3:
                        if (_lasParameter != null)
                        {
                            if (!_parameters.ContainsKey(_lasParameter))
                                _parameters.Add(_lasParameter, "true");
                        }

                        _lasParameter = parts[1];
                
                        if (!_parameters.ContainsKey(_lasParameter))
                        {
                            parts[2] = _remover.Replace(parts[2], "$1");
                            _parameters.Add(_lasParameter, parts[2]);
                        }
                
                        _lasParameter = null;
                        break;
                }

               
            }

            // A flag that ends the line also becomes "true".
            if (_lasParameter != null)
            {
                if (!_parameters.ContainsKey(_lasParameter))
                    _parameters.Add(_lasParameter, "true");
            }
        }

        public string this[string param]
        {
            get
            {
                // Returns null for a name that was never given, since StringDictionary returns
                // null for absent keys.
                return (_parameters[param]);
            }
        }
    }
}
