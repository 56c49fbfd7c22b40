/*
 * Converts provider-neutral parameters, types and commands into MySql.Data objects.
 * MySqlConnection calls ToCommand before every execution.
 */
using Push.Data;
using Push.Data.Server;
using Push.Utils;
using MySql.Data.MySqlClient;
using System;
using System.Data;

namespace Push.Export
{
    public static class MySqlHelper
    {
        /// <summary>
        /// Size is copied only when FitType is Size.
        /// </summary>
        public static MySqlParameter ToParameter(DbParameter pa)
        {
            MySqlParameter sp = new MySqlParameter();
            sp.ParameterName = pa.Name;
            sp.MySqlDbType = ToType(pa.Type);
            sp.Direction = ToDirection(pa.Direction);
            if (pa.FitType == DFitType.Size)
            {
                sp.Size = pa.Size;
            }
            // Value is assigned as given, with no conversion to the mapped type.
            sp.Value = pa.Value;
            return sp;
        }

        /// <summary>
        /// Char and VarChar map to String, NChar and NVarChar to VarString, both text types to
        /// LongText, and Bool, Flag and Bit to Bit. Any other DType falls back to VarString.
        /// </summary>
        public static MySqlDbType ToType(DType dType)
        {
            switch (dType)
            {
                case DType.Int32: return MySqlDbType.Int32;
                case DType.Int8: return MySqlDbType.Byte;
                case DType.Int16: return MySqlDbType.Int16;
                case DType.Int64: return MySqlDbType.Int64;
                case DType.Number:
                case DType.Money: return MySqlDbType.Decimal;
                case DType.DateTime: return MySqlDbType.DateTime;
                case DType.Char:
                case DType.VarChar: return MySqlDbType.String;
                case DType.NChar:
                case DType.NVarChar: return MySqlDbType.VarString;
                case DType.Text:
                case DType.NText: return MySqlDbType.LongText;
                // Binary is returned as a numeric cast rather than a named MySqlDbType member.
                case DType.Binary: return (MySqlDbType)753;
                case DType.Image: return MySqlDbType.LongBlob;
                case DType.Bool:
                case DType.Flag:
                case DType.Bit: return MySqlDbType.Bit;
                default: return MySqlDbType.VarString;
            }
        }

        /// <summary>
        /// Any direction value not listed falls back to Input.
        /// </summary>
        public static ParameterDirection ToDirection(DbParameterDirection direct)
        {
            switch (direct)
            {
                case DbParameterDirection.Input: return ParameterDirection.Input;
                case DbParameterDirection.InputOutput: return ParameterDirection.InputOutput;
                case DbParameterDirection.Output: return ParameterDirection.Output;
                case DbParameterDirection.Return: return ParameterDirection.ReturnValue;
            }
            return ParameterDirection.Input;
        }

        /// <summary>
        /// Copies the text, the timeout and every parameter. The caller attaches the connection and
        /// transaction, as the Execute methods in MySqlConnection do.
        /// </summary>
        public static MySqlCommand ToCommand(DbCommand command)
        {
            var mCommand = new MySqlCommand();
            mCommand.CommandText = command.CommandText;
            mCommand.CommandTimeout = command.TimeOut;
            foreach (var param in command.Parameters)
            {
                mCommand.Parameters.Add(ToParameter(param));
            }
            return mCommand;
        }
    }
}
