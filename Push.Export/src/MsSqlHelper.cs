/*
 * Converts the library's provider-neutral parameters, types and commands into SqlClient objects
 * for SQL Server.
 */
using Push.Data;
using Push.Data.Server;
using Push.Utils;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Push.Export
{
    public static class MsSqlHelper
    {
        /// <summary>
        /// Size is copied only when FitType is Size; otherwise it is left unset. Value is assigned
        /// as given.
        /// </summary>
        public static SqlParameter ToParameter(DbParameter pa)
        {
            var sp = new SqlParameter();
            sp.ParameterName = pa.Name;
            sp.SqlDbType = ToType(pa.Type);
            sp.Direction = ToDirection(pa.Direction);
            if (pa.FitType == DFitType.Size)
            {
                sp.Size = pa.Size;
            }
            sp.Value = pa.Value;
            return sp;
        }

        /// <summary>
        /// Number and Money both map to Decimal, and Binary maps to VarBinary. Any DType not listed
        /// here, such as Bool, falls back to NVarChar.
        /// </summary>
        public static SqlDbType ToType(DType dType)
        {
            switch (dType)
            {
                case DType.Int32: return SqlDbType.Int;
                case DType.Int8: return SqlDbType.TinyInt;
                case DType.Int16: return SqlDbType.SmallInt;
                case DType.Int64: return SqlDbType.BigInt;
                case DType.Number:
                case DType.Money: return SqlDbType.Decimal;
                case DType.DateTime: return SqlDbType.DateTime;
                case DType.Char: return SqlDbType.Char;
                case DType.NChar: return SqlDbType.NChar;
                case DType.VarChar: return SqlDbType.VarChar;
                case DType.NVarChar: return SqlDbType.NVarChar;
                case DType.Text: return SqlDbType.Text;
                case DType.NText: return SqlDbType.NText;
                case DType.Binary: return SqlDbType.VarBinary;
                case DType.Image: return SqlDbType.Image;

                default: return SqlDbType.NVarChar;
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
        /// Copies the text, the timeout and every parameter, in order. The returned command has no
        /// connection or transaction, so the caller must attach them.
        /// </summary>
        public static SqlCommand ToCommand(DbCommand command)
        {
            var sCmd = new SqlCommand();
            sCmd.CommandText = command.CommandText;
            sCmd.CommandTimeout = command.TimeOut;
            foreach (var param in command.Parameters)
            {
                sCmd.Parameters.Add(ToParameter(param));
            }
            return sCmd;
        }
    }
}
