/*
 * Converts an object to and from a JSON object whose type JsonType reports.
 */
using Push.Core;
using Push.Data;
using System;

namespace Push.BRAVEREN.Common
{
    public interface ICustJson
    {
        Type JsonType { get; }

        object ToJsonObj();

        void LoadJsonObj(object jsonObj);
    }
}
