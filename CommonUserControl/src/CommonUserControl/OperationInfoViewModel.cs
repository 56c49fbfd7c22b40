/*
 * A single shared view model holds operation figures (rank, total, position and efficiency values)
 * as bindable properties. A thread-pool timer keeps rewriting TimeTotal with the time elapsed
 * since StartTime. The constructor is private, so callers reach the object only through
 * GetInstance.
 */
using System;
using MvvmExtension;

namespace CommonUserControl
{
    class OperationInfoViewModel : BindingBase
    {
        /// <summary>
        /// Kept in a field so the timer stays referenced for as long as the instance lives.
        /// </summary>
        readonly System.Threading.Timer timer;
       
        //启动代码运行的时间
        public DateTime StartTime { get; set; }

        private string position = "下车口1";


        private OperationInfoViewModel()
        {
            StartTime = DateTime.Now;
            // First tick after 10 ms, then every 100 ms. StartTime is set before this, so the
            // first tick already measures from construction, and setting StartTime later restarts
            // the count.
            timer = new System.Threading.Timer((e) =>
            {//开启一个后台线程定时执行
                TimeSpan span = DateTime.Now.Subtract(StartTime);
                // Built from the span's components, so 3725 seconds gives "1时2分5秒". Hours runs 0
                // to 23, so whole days are not shown.
                this.TimeTotal = String.Format("{0}时{1}分{2}秒", span.Hours, span.Minutes, span.Seconds);
            }, null, 10, 100);
        }

        /// <summary>
        /// Created once when the class is first used, and every call returns this same object.
        /// </summary>
        private static readonly OperationInfoViewModel vm = new OperationInfoViewModel();
        public static OperationInfoViewModel GetInstance()
        {
            return vm;
        }


        //计算的时间字符串
        private string timeTotal;
        public string TimeTotal
        {
            get
            {
                return timeTotal;
            }
            set
            {
                // This setter runs on the timer thread, where an exception escaping the callback
                // would end the process, so failures are logged instead.
                try
                {
                    this.SetValue(ref timeTotal, value);
                }
                catch (Exception e)
                {
                    common.LogHelper.Error("time total set value error", e);
                }

            }
        }

        private int rank;
        public int Rank
        {
            get
            {
                return rank;
            }
            set
            {
                this.SetValue(ref rank, value);
            }
        }

        private int total;
        public int Total
        {
            get
            {
                return total;
            }
            set
            {
                this.SetValue(ref total, value);
            }
        }

        public string Position
        {
            get
            {
                return position;
            }
            set
            {
                this.SetValue(ref position, value);
            }
        }

        public int avgefficiencyrank;
        public int AvgEfficiencyRank
        {
            get
            {
                return avgefficiencyrank;
            }
            set
            {
                this.SetValue(ref avgefficiencyrank, value);
            }
        }

        public int lasthouravgefficiency;
        public int LastHourAvgEfficiency
        {
            get
            {
                return lasthouravgefficiency;
            }
            set
            {
                this.SetValue(ref lasthouravgefficiency, value);
            }
        }

        public int wholetopefficiency;
        public int WholeTopEfficiency
        {
            get
            {
                return wholetopefficiency;
            }
            set
            {
                this.SetValue(ref wholetopefficiency, value);
            }
        }
    }
}
