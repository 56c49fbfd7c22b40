/*
 * Collects keyed text messages for one call in insertion order and renders them as a single
 * string. Add appends text to an existing key on a new line and Set replaces it; both create the
 * entry when the key is new, so each key appears at most once. ToString writes each entry as
 * [key]message, one per line. ApiContext uses two instances, for information and warnings, and
 * copies their text into the result after successful processing.
 */
using System;
using System.Collections.Generic;

namespace Push.Api2.Server
{
    /// <summary>
    /// 消息接口
    /// </summary>
    public class ApiMessage
    {
        #region Variable

        private List<ApiMessageEntity> listMsgs;

        #endregion

        #region Construction

        public ApiMessage()
        {
            listMsgs = new List<ApiMessageEntity>();
        }

        #endregion

        #region Public

        /// <summary>
        /// 添加消息
        /// </summary>
        /// <param name="key">消息关键值，使用者自定义</param>
        /// <param name="message">消息内容</param>
        public void Add(string key, string message)
        {
            // Example: Add("a","x") followed by Add("a","y") leaves one entry whose text is x, a
            // newline, then y.
            int index = listMsgs.FindIndex(x => x.Key.IsEqual(key));
            if (index != -1)
            {
                ApiMessageEntity msg = listMsgs[index];
                msg.Message = string.Format("{0}{1}{2}", msg.Message, Environment.NewLine, message);
            }
            else
            {
                listMsgs.Add(new ApiMessageEntity(key, message));
            }
        }

        /// <summary>
        /// 设置消息
        /// </summary>
        /// <param name="key">消息关键值，使用者自定义</param>
        /// <param name="message">消息内容</param>
        public void Set(string key, string message)
        {
            // Replaces the whole text of the key; earlier appends made by Add are lost.
            int index = listMsgs.FindIndex(x => x.Key.IsEqual(key));
            if (index != -1)
            {
                ApiMessageEntity msg = listMsgs[index];
                msg.Message = message;
            }
            else
            {
                listMsgs.Add(new ApiMessageEntity(key, message));
            }
        }

        /// <summary>
        /// 移除消息
        /// </summary>
        /// <param name="key">消息关键值，使用者自定义</param>        
        public void Remove(string key)
        {
            // Because keys are unique, removing the first match removes the key completely.
            int index = listMsgs.FindIndex(x => x.Key.IsEqual(key));
            if (index != -1)
            {
                listMsgs.RemoveAt(index);
            }
        }

        /// <summary>
        /// 清除所有消息
        /// </summary>
        public void Clear()
        {
            listMsgs.Clear();
        }

        #endregion

        #region Override Methods

        /// <summary>
        /// 返回字符类型，即：所有信息拼接字符串
        /// </summary>
        /// <returns>信息拼接字符串</returns>
        public override string ToString()
        {
            // Entries keep the order in which their keys were first added; later appends or sets
            // do not move them.
            return string.Join(Environment.NewLine, listMsgs.Exec(x => x.ToString()));
        }

        #endregion

        #region Private Class

        /// <summary>
        /// 消息实体
        /// </summary>
        private class ApiMessageEntity
        {
            public ApiMessageEntity(string key, string message)
            {
                this.Key = key;
                this.Message = message;
            }

            public string Key { get; private set; }

            public string Message { get; set; }

            public override string ToString()
            {
                return string.Format("[{0}]{1}", this.Key, this.Message);
            }
        }

        #endregion
    }
}
