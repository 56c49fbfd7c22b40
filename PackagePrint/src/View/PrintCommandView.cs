using System;
using System.ComponentModel;
using System.Windows.Forms;
using PackagePrint.ViewModel;

namespace PackagePrint.View
{
    /// <summary>
    /// 打印栏：模板、打印
    /// </summary>
    public class PrintCommandView : UserControl
    {
        /// <summary>
        /// 打印后刷新包签列表
        /// </summary>
        public static event Action RefreshList;

        private MainViewModel viewModel;
        private readonly ComboBox TemplateCB = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 200 };
        private readonly Button PrintBtn = new Button { Text = "打印" };

        public MainViewModel ViewModel
        {
            get { return viewModel; }
            set
            {
                // Each non-null assignment runs Binding again and adds another copy of every
                // handler, so assign once.
                viewModel = value;
                if (value != null)
                {
                    Binding();
                }
            }
        }

        public PrintCommandView()
        {
            Dock = DockStyle.Top;
            Height = 40;
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill };
            panel.Controls.Add(TemplateCB);
            panel.Controls.Add(PrintBtn);
            Controls.Add(panel);
        }

        private void Binding()
        {
            var vm = ViewModel.PrintCommandVM;
            // Goes through Invoke so the list can be delivered from any thread; Invoke needs the
            // control's handle to exist.
            vm.AddTemplateEventEnd = list => Invoke(new Action(() =>
            {
                TemplateCB.DataSource = null;
                TemplateCB.DataSource = new BindingList<PrintCommandViewModel.TemplateModel>(list);
                TemplateCB.DisplayMember = "Name";
            }));
            // A null or non-TemplateModel selection sets SelectedTemplate to null.
            TemplateCB.SelectedIndexChanged += (s, e) => vm.SelectedTemplate = TemplateCB.SelectedItem as PrintCommandViewModel.TemplateModel;
            vm.ShowPrintingInfo = info => Invoke(new Action(() => new PrintingDialogForm(info).Show(this)));
            PrintBtn.Click += (s, e) => Print();
            // The view model loads first, then the templates for the current package type, once
            // the control is loaded.
            Load += (s, e) =>
            {
                vm.Load();
                vm.InitTemplateData(PackageViewModel.PackageType);
            };
        }

        /// <summary>
        /// 打印选中的包签，额度为网关的打印总数
        /// </summary>
        public void Print()
        {
            int total;
            // If the service returns null or non-numeric data, TryParse leaves total at 0.
            int.TryParse(new HttpTransport.DataService.PackagePrintService().GetTotalPrintCount()?.Data, out total);
            ViewModel.PrintCommandVM.Print(total);
        }
    }
}
