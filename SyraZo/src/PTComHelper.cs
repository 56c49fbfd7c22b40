/*
 * Conversion helpers for printing. FrxToBytes binary-serializes and compresses report text, and
 * FrxToStr undoes this by decompressing and then deserializing. Two more helpers convert between
 * streams and byte arrays. ToDataSet assembles DataTables and DesignRelationData entries into one
 * DataSet.
 */
using Push;
using Push.Core;
using Push.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace SyraZo {
    /// <summary>
    /// 打印辅助类
    /// </summary>
    public class PTComHelper {
        /// <summary>
        /// 压缩Frx内容
        /// </summary>
        /// <param name="frxVal"></param>
        /// <returns></returns>
        public static byte[] FrxToBytes(string frxVal) {
            byte[] byteFrxVal = null;
            // Blank text skips serialization and maps to an empty array.
            if (frxVal.IsBlank()) {
                byteFrxVal = new byte[0];
            } else {
                var byteVal = new Serializer75().BinarySerialize<string>(frxVal);
                byteFrxVal = new Compressor().Compress(byteVal);
            }
            return byteFrxVal;
        }

        /// <summary>
        /// 解压 Frx 内容
        /// </summary>
        /// <returns>String.</returns>
        public static string FrxToStr(byte[] frxVal) {
            string result = null;
            // Null input and any decompress or deserialize failure both give null, so callers
            // cannot tell bad data from no data.
            try {
                if (frxVal != null)
                    result = new Serializer75().BinaryDeserialize<string>(new Compressor().Decompress(frxVal));
            } catch {
            }

            return result;
        }

        /// <summary>
        /// Steam转字节数组
        /// </summary>
        public static byte[] ToBytes(Stream stream) {
            // Rewinds first so reading starts at the beginning whatever the current position; Seek
            // and Length need a seekable stream.
            stream.Seek(0, System.IO.SeekOrigin.Begin);
            var bytes = new byte[stream.Length];
            stream.Read(bytes, 0, bytes.Length);
            return bytes;
        }

        /// <summary>
        /// 字节数组转Stream
        /// </summary>
        public static Stream ToStream(byte[] value) {
            // The MemoryStream uses the given array as its buffer without copying it, so later
            // changes to the array show through the stream.
            var stream = new System.IO.MemoryStream(value);
            return stream;
        }

        /// <summary>
        /// 由数据表和关系构建 DataSet
        /// </summary>
        public static DataSet ToDataSet(Dictionary<string, DataTable> tbVals, List<DesignRelationData> relations) {
            #region ds

            DataSet ds = new DataSet("DataSet");
            tbVals.ForEach(item => {
                // Copy lets a table that already belongs to another DataSet be added. Tables are
                // then found by their TableName, not by the dictionary key, and two tables with
                // the same TableName make Add throw.
                ds.Tables.Add(item.Value.Copy());
            });
            //添加关系
            relations.ForEach(relation => {
                // A relation whose tables or columns are missing is skipped silently. The false
                // argument creates no constraints, so child rows without a matching parent are
                // allowed.
                if (ds.Tables[relation.ChildTableName] != null && ds.Tables[relation.ChildTableName].Columns.Contains(relation.ChildColumn) &&
                   ds.Tables[relation.ParentTableName] != null && ds.Tables[relation.ParentTableName].Columns.Contains(relation.ParentColumn)) {
                    var dcChild = ds.Tables[relation.ChildTableName].Columns[relation.ChildColumn];
                    var dcParent = ds.Tables[relation.ParentTableName].Columns[relation.ParentColumn];
                    ds.Relations.Add(new DataRelation(relation.RelationName, dcParent, dcChild, false));
                }
            });
            #endregion
            return ds;
        }
    }
}
