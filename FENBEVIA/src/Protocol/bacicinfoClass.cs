/*
 * Holds one tab_basicinfo row as five public string fields, each starting as an empty string.
 * DbBasic uses it both to build save parameters and to return rows it reads.
 */
using FENBEVIA.Protocol;
using MySql.Data.MySqlClient;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;

namespace FENBEVIA.Protocol
{
    public class bacicinfoClass
    {
        public String basic_code;// 维度值（值可以是号段也可以是标签
        public String basic_type;//维度编码（号段 1110 标签1001)
        public String basic_value;//code与字段的值对应 
        public String Column_1;//字段1（软件中并未使用）
        public String Column_2;//字段2（软件中并未使用)

        public bacicinfoClass()
        {
            basic_code = "";
            basic_type = "";
            basic_value = "";
            Column_1 = "";
            Column_2 = "";
        }
    }
}
