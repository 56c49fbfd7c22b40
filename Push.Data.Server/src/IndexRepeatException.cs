using System;

namespace Push.Data.Server {
  /// <summary>
  /// 索引重复异常
  /// </summary>
  public class IndexRepeatException : Exception {
    /// <summary>
    /// 索引重复的异常
    /// </summary>
    /// <param name="indexName"></param>
    public IndexRepeatException(string indexName) {
      IndexName = indexName;
    }
    /// <summary>
    /// 索引重复的异常
    /// </summary>
    /// <param name="indexName"></param>
    /// <param name="message"></param>
    public IndexRepeatException(string indexName, string message) : base(message) {
      IndexName = indexName;
    }
    /// <summary>
    /// 索引重复的异常
    /// </summary>
    /// <param name="indexName"></param>
    /// <param name="message"></param>
    /// <param name="innerException"></param>
    public IndexRepeatException(string indexName, string message, Exception innerException) : base(message, innerException) {
      IndexName = indexName;
    }

    /// <summary>
    /// 重复的索引名称
    /// </summary>
    public string IndexName { get; private set; }
  }

}
