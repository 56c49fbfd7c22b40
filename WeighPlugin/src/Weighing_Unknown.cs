using System;

namespace WeighPlugin
{
    /// <summary>
    /// Models the factory names whose output format is not in the tree: choosing one says so when the port is opened
    /// (use 通用称重仪 with the scale's prefix/suffix instead).
    /// </summary>
    public abstract class UnknownFormatWeighing : BaseWeighing
    {
        protected abstract string ModelNo { get; }

        protected override void Validate()
        {
            base.Validate();
            throw new Exception(ModelNo + "型称重仪的数据格式未知，请选用通用称重仪并设置前缀/后缀。");
        }

        public override bool ReadWeigh(out decimal result)
        {
            result = 0;
            return false;
        }
    }

    public class Weighing_XK3196G : UnknownFormatWeighing { protected override string ModelNo => "XK3196G"; }

    public class Weighing_T2000 : UnknownFormatWeighing { protected override string ModelNo => "T2000"; }

    public class Weighing_TDI350 : UnknownFormatWeighing { protected override string ModelNo => "TDI350"; }

    public class Weighing_XY10MA : UnknownFormatWeighing { protected override string ModelNo => "XY10MA"; }

    public class Weighing_KindBird : UnknownFormatWeighing { protected override string ModelNo => "KindBird"; }

    public class Weighing_LWS_LPF_LPS : UnknownFormatWeighing { protected override string ModelNo => "LWS/LPF/LPS"; }

    public class Weighing_LP7580 : UnknownFormatWeighing { protected override string ModelNo => "LP7580"; }
}
