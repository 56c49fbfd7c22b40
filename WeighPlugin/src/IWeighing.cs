namespace WeighPlugin
{
    /// <summary>
    /// 计量单位
    /// </summary>
    public enum WeighingType
    {
        /// <summary>
        /// Values are kg=0, g=1, t=2. Reordering changes what any stored number means.
        /// </summary>
        kg,
        g,
        t
    }

    /// <summary>
    /// 称重仪：串口参数、打开/关闭端口、读取重量
    /// </summary>
    public interface IWeighing
    {
        void Init(string portName, int baudRate, WeighingType wtype);

        void OpenPort();

        void ClosePort();

        bool IsOpen { get; }

        bool ReadWeigh(out decimal result);
    }

    /// <summary>
    /// 称重窗口：取稳定重量，不稳定时为空串
    /// </summary>
    public interface IWeighForm
    {
        string GetWeigh();
    }
}
