using System;

namespace Push.Data.Server {
  /// <summary>
  /// 主键重复异常
  /// </summary>
  public class KeyRepeatException : Exception {
    /// <summary>
    /// 主键重复的异常
    /// </summary>
    public KeyRepeatException() {
    }
    /// <summary>
    /// 主键重复的异常
    /// </summary>
    /// <param name="message"></param>
    public KeyRepeatException(string message)
        : base(message) {
    }
    /// <summary>
    /// 主键重复的异常
    /// </summary>
    /// <param name="message"></param>
    /// <param name="innerException"></param>
    public KeyRepeatException(string message, Exception innerException)
        : base(message, innerException) {
    }
  }

}
