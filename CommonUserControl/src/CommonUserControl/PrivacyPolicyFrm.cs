/*
 * Shows a borderless, always-on-top modal window containing a fixed privacy policy text.
 * NoticeFrmShow is the only way to get an instance. It builds the form, formats a display date and
 * stamps that date into the text from GetPrivacyPolicyDetail. It then blocks in ShowDialog until
 * the OK button or the close icon calls Close. The theme colour is applied to the title bar, close
 * icon and OK button right after the designer layout is built. Any exception while building or
 * showing the window is logged and swallowed, so callers never see it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using common.Theme;

namespace CommonUserControl
{
    public class PrivacyPolicyFrm : ThemeForm
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label_title;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.PictureBox pictureBox_close;
        private System.Windows.Forms.PictureBox pictureBox35;
        private System.Windows.Forms.Panel pnl_setFrmTitle;
        /// <summary>
        /// Holds the policy text. The designer leaves it empty, and only NoticeFrmShow fills it
        /// before the dialog opens.
        /// </summary>
        private System.Windows.Forms.RichTextBox rTB_PrivacyPolicyDetail;
        private System.Windows.Forms.Button btn_OK;

        /// <summary>
        /// Private, so NoticeFrmShow is the only place that creates this window.
        /// </summary>
        private PrivacyPolicyFrm()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because the panel, icon and button that
            // ApplyTheme(Color) recolours are created there and would still be null before it.
            this.ApplyTheme();
        }

        #region 窗体美化
        /// <summary>
        /// 美化窗体
        /// </summary>
        protected override void ApplyTheme(Color themeColor)
        {
            // Replaces the designer's fixed blue on these three controls, while the label and text
            // box keep their own colours.
            this.pnl_setFrmTitle.BackColor = themeColor;
            this.pictureBox_close.BackColor = themeColor;
            this.btn_OK.BackColor = themeColor;
        }
        #endregion
        /// <summary>
        /// Opens the window modally and returns only after it is closed. Failures are logged, not
        /// thrown.
        /// </summary>
        public static void NoticeFrmShow()
        {
            try
            {
                PrivacyPolicyFrm privacyPolicyFrm = new PrivacyPolicyFrm();
                // Keeps the dialog above other windows. InitializeComponent already sets the same
                // flag.
                privacyPolicyFrm.TopMost = true;

                string dateTimeStr = "";
                try
                {
                    // Convert.ToDateTime parses with the current culture. The output is a
                    // four-digit year, then a zero-padded two-digit month and day, each followed
                    // by its Chinese unit character, with spaces between the parts.
                    dateTimeStr = Convert.ToDateTime("2026-04-08 15:00:00").ToString("yyyy年 MM 月 dd 日");
                }
                catch (Exception ex)
                {
                    // On a parse failure the text still gets a date: a fixed fallback already
                    // written in the same display format.
                    common.LogHelper.Error("根据配置文件获取时间失败:2026-04-08 15:00:00", ex);
                    dateTimeStr = "2022年 06 月 25 日";
                }
                privacyPolicyFrm.rTB_PrivacyPolicyDetail.Text = "";
                privacyPolicyFrm.rTB_PrivacyPolicyDetail.Text = GetPrivacyPolicyDetail(dateTimeStr);
                // Blocks here until one of the click handlers closes the form.
                privacyPolicyFrm.ShowDialog();
            }
            catch (Exception ex)
            {
                common.LogHelper.Error("隐私政策窗口异常，函数名【NoticeFrmShow】，异常详情: ", ex);
            }
        }

        /// <summary>
        /// Returns the fixed policy text with each "[Date]" placeholder replaced by dateTimeStr.
        /// The placeholders sit on the update-date and effective-date lines, so both always show
        /// the same value. An empty dateTimeStr would leave those lines blank after the colon.
        /// </summary>
        private static string GetPrivacyPolicyDetail(string dateTimeStr)
        {
            return "\t\t\t\t\t     隐 私 政 策\r\n\r\n版本更新日期：[Date]\r\n版本生效日期：[Date]\r\n\r\n本隐私政策适用于我们通过条码威视向您提供的各项服务。当您作为网点或其雇员使用条码威视APP或客户端进行物流配送过程中的操作（包括但不限于配送、揽收、通过快递服务站或智能自提柜等末端设施进行派送等服务），均适用本隐私政策。\r\n\r\n本政策将帮助您了解以下内容：\r\n1.定义\r\n2.我们收集、使用个人信息的目的及范围\r\n3.我们如何使用个人信息\r\n4.我们如何共享、转让、公开披露个人信息\r\n5.我们如何存储个人信息\r\n6.我们如何保护个人信息\r\n7.您的权利\r\n8.未成年人保护\r\n9.本政策的变更与修改\r\n10.如何联系我们\r\n在您开始使用我们的产品和服务前，请您务必先仔细阅读和理解本政策。在需要时，按照本政策的指引，确保充分理解和同意之后再开始使用，做出您认为适当的选择。本政策中涉及的相关专业词汇，我们将予以释明。\r\n\r\n1.定义\r\n个人信息：以电子或者其他方式记录的与已识别或者可识别的自然人有关的各种信息，不包括匿名化处理后的信息 。\r\n个人敏感信息：一旦泄露或者非法使用，容易导致自然人的人格尊严受到侵害或者人身、财产安全受到危害的个人信息，包括生物识别、宗教信仰、特定身份、医疗健康、金融账户、行踪轨迹等信息，以及不满十四周岁未成年人的个人信息。\r\n\r\n2.我们收集、使用个人信息的目的及范围\r\n在您使用我们的产品 / 服务的过程中，我们需要按照如下方式收集您在使用产品 / 服务时提供或因为使用产品 / 服务而产生的信息，用以向您提供和优化我们的产品 / 服务。\r\n2.1为完成基本业务功能所需，您需要提供以下个人信息：当您登录条码威视系统账号时，您需提交您的工号信息。\r\n2.2条码威视客户端附加权限获取说明\r\n当您安装、使用条码威视客户端时，我们可能会向您申请获取以下权限。如您选择“禁止”或者关闭权限，您将无法使用与此权限相关的特定功能，但不影响您使用其它功能。\r\n2.2.1读取及写入存储器权限\r\n为实现入库、出库等操作时，需要开启读取及写入存储器权限。\r\n2.2.2使用相机\r\n在使用上车扫描，下车扫描等功能时，可以开启相机权限和磁盘权限，以便您进行面单条码扫描等操作。\r\n3.我们如何使用个人信息\r\n3.1在我们提供服务时，用于身份验证、操作服务、安全防范、诈骗监测、存档和备份用途，支撑我们向您提供的产品和服务的安全性。\r\n3.2除非法律有强制的存留期限要求，条码威视客户端仅为达成本政策所述之目的所需的期限内保留您的个人信息。\r\n3.3如果条码威视客户端将信息用于本政策未载明的其它用途，或者将基于特定目的收集而来的信息用于其他目的时，会事先征求您的同意。\r\n3.4协助国家司法、行政、安全机关等权力机关开展调查，或基于其它法定义务。\r\n4.我们如何共享、转让、公开披露个人信息：\r\n4.1共享\r\n4.1.1我们不会与示例快递以外的任何公司、组织和个人分享您的个人信息，但以下情况除外： \r\n（1）在获取您明确同意的情况下共享：获得您的明确同意后，我们会与其他方共享您的个人信息；\r\n（2）我们可能会根据法律法规规定，或按政府主管部门的强制性要求，对外共享您的个人信息；\r\n（3）在法律法规允许的范围内，为维护示例快递或合作伙伴、您或其他示例快递用户或社会公众利益、财产或安全免遭损害而有必要提供；  \r\n（4）只有共享您的信息，才能实现服务的核心功能或提供您需要的服务； \r\n（5）应您需求为您处理您与他人的纠纷或争议； \r\n（6）符合与您签署的相关协议（包括在线签署的电子协议）或其他的法律文件约定而提供； \r\n（7）基于符合法律法规的社会公共利益而共享。\r\n4.1.2与我们的关联公司共享：我们只会共享必要的个人信息，且受本政策中所声明目的的约束。关联公司如要改变个人信息的处理目的，将再次征求您的授权同意。\r\n4.1.3与授权合作伙伴共享：为实现本政策中声明的目的或依据特定法律法规规定，我们的某些服务可能由授权合作伙伴提供。我们可能会与合作伙伴共享您的某些个人信息，以提供更好的客户服务和用户体验。我们只会共享提供服务所必要的个人信息，我们的合作伙伴无权将共享的个人信息用于任何其他用途。 \r\n4.1.4第三方SDK: 我们可能会通过应用程序接口（API）或者接入第三方提供的软件开发包（SDK）与第三方进行必要的数据共享。在接入的同时，条码威视会尽到审慎义务，对合作方进行严格的安全检测，对合作方获取信息行为严格管控并约定数据保护措施。\r\n条码威视接入的第三方SDK主要服务于用户的需求，实现客户端相关功能与应用的稳定运行，因此在满足新的服务需求及业务功能变更时，我们会更新第三方SDK列表。我们会及时在隐私政策中向您说明接入第三方SDK的最新情况。可查看条码威视客户端接入的第三方SDK明细。\r\n（1）海康威视\r\n功能： 调用摄像头扫描\r\n涉及个人信息类型：摄像头\r\n服务协议链接：https://www.hikvision.com/cn/policies/privacy-policy/\r\n（2）大华科技\r\n功能： 调用摄像头扫描\r\n涉及个人信息类型：摄像头\r\n服务协议链接：https://www.dahuatech.com/law/policy.html\r\n（3）中科微至\r\n功能： 调用摄像头扫描\r\n涉及个人信息类型：摄像头\r\n服务协议链接：https://www.wayzim.com/privacy\r\n\r\n            4.2转让\r\n            我们不会将您的个人信息转让给任何公司、组织和个人，但以下情况除外：\r\n4.2.1在获取您明确同意的情况下转让：获得您的明确同意后，我们会向其他方转让您的个人信息；\r\n4.2.2在涉及合并、收购或破产清算时，如涉及到个人信息转让，我们会依法要求新的持有您个人信息的公司、组织继续接受本政策的约束，否则我们将要求该公司、组织重新征求您的授权同意；\r\n4.2.3基于与您签署的相关协议（包括在线签署的电子协议）或其它的法律文件约定而提供；\r\n4.2.4根据适用的法律法规、法律程序的要求、强制性的行政或司法要求而提供。 \r\n4.3公开披露\r\n我们仅会在以下情况下，公开披露您的个人信息： \r\n（1）获得您明确同意后；\r\n（2）基于法律法规等强制性规定而披露：在法律、法律程序、诉讼或政府主管部门强制性要求的情况下，我们可能会公开披露您的个人信息。 \r\n\r\n5.我们如何存储个人信息\r\n 5.1信息存储的位置：我们会按照法律法规规定，将境内收集的用户个人信息存储于中国境内。\r\n5.2我们仅会在为达成本隐私政策所述目的、所需期限内保留您的个人信息，除非法律另有强制的留存要求。\r\n\r\n6.我们如何保护个人信息\r\n6.1我们成立了信息安全管理组织，制定了严格的信息安全管理体系，包括但不限于安全管理制度、安全管理机构、人员安全管理、系统建设管理、系统运维管理。在物理安全、网络安全、主机安全、应用安全和数据安全方面均采取了严格的技术控制。\r\n6.2我们已采取符合业界标准、合理可行的安全防护措施保护您提供的个人信息安全，防止个人信息遭到未授权地访问、公开披露、使用、修改、损坏或丢失。我们会使用加密技术提高个人信息的安全性；我们会使用受信赖的保护机制防止个人信息遭到恶意攻击；我们会部署访问控制机制，尽力确保只有授权人员才可访问个人信息；以及我们会举办安全和隐私保护培训课程，加强员工对于保护个人信息重要性的认识。\r\n6.3我们会定期组织安全应急预案演练，防止安全事件发生。若获取并储存的数据受到危害时，或由于外部行为（例如黑客攻击）使用户的非公开信息披露给不相关第三方时，尽管本政策中有其他免责规定，条码威视也会启动应急预案，组成紧急应急小组，启动流程，进行内部调查、上报并通知监管部门、以及配合监管部门工作，降低事故对用户的影响，同时会在认为适当的情况下采取推送通知、邮件、公告等形式告知相关用户，告知其被披露的信息以及条码威视对该等情况的知悉程度。\r\n6.4在不幸发生个人信息安全事件后，我们将按照法律法规的要求向您告知：安全事件的基本情况和可能的影响、我们已采取或将要采取的处置措施、您可自主防范和降低风险的建议、对您的补救措施等。事件相关情况我们将以邮件、信函、电话、推送通知等方式告知您，难以逐一告知个人信息主体时，我们会采取合理、有效的方式发布公告。同时，我们还将按照监管部门要求，上报个人信息安全事件的处置情况。 \r\n\r\n7.您的权利\r\n按照中国相关的法律、法规、标准，以及其他国家、地区的通行做法，我们保障您对自己的个人信息行使以下权利：\r\n7.1访问您的个人信息 \r\n您有权访问您的个人信息，但法律法规规定的例外情况除外。如果您想行使数据访问权，可以通过以下方式自行访问——个人中心。如果您希望访问或编辑您的账户中的个人资料信息，您可以使用账号和密码登录您所注册的网页端和APP查询您注册时向条码威视提供的个人信息。\r\n7.2更正您的个人信息 \r\n当您发现您的个人信息有错误时，您有权要求更正。 \r\n7.3删除您的个人信息 \r\n7.3.1在以下情形中，您可以向我们提出删除个人信息的请求： \r\n（1）我们处理个人信息的行为违反法律法规；\r\n（2）我们收集、使用您的个人信息，未征得您的明确同意；\r\n（3）处理个人信息的行为违反了与您的约定；\r\n（4）您不再使用我们的产品或服务，或注销账号；\r\n（5）我们不再为您提供产品或服务。\r\n若我们决定响应您的删除请求，我们还将同时尽可能通知从我们处获得您的个人信息的主体，要求其及时删除，除非法律法规另有规定，或这些主体获得您的独立授权。\r\n7.4响应您的上述请求\r\n为保障安全，您可能需要提供书面请求，或以其他方式证明您的身份。我们可能会先要求您验证自己的身份，然后再处理您的请求。我们将在收到请求后15天内做出答复。如您不满意，还可以通过服务热线（详见第10条联系方式）发起投诉。对于您合理的请求，我们原则上不收取费用，但对多次重复、超出合理限度的请求，我们将视情收取一定成本费用。对于那些无端重复、需要过多技术手段（例如，需要开发新系统或从根本上改变现行惯例）、给他人合法权益带来风险或者非常不切实际的请求，我们可能会予以拒绝。 在以下情形中，按照法律法规要求，我们将无法响应您的请求：\r\n1、与国家安全、国防安全直接相关的；\r\n2、与公共安全、公共卫生、重大公共利益直接相关的；\r\n3、与犯罪侦查、起诉、审判和判决执行等直接相关的；\r\n4、有充分证据表明您存在主观恶意或滥用权利的；\r\n5、响应您的请求将导致您或其他个人、组织的合法权益受到严重损害的；\r\n6、涉及商业秘密的。 \r\n\r\n8.未成年人保护\r\n我们的产品、网站和服务主要面向成人。如果没有父母或监护人的同意，未成年人不得创建自己的用户账号。如您为未成年人，建议您请您的父母或监护人仔细阅读本隐私条款，并在征得您的父母或监护人同意的前提下使用我们的服务或向我们提供信息。对于经父母或监护人同意使用我们的产品或服务而收集未成年人个人信息的情况，我们只会在法律法规允许、父母或监护人明确同意或者保护未成年人所必要的情况下使用、共享、转让或披露此信息。如果我们发现自己在未事先获得可证实的父母同意的情况下收集了儿童的个人信息，则会设法尽快删除相关数据。\r\n\r\n9.本政策的变更与修改\r\n 我们可能不定时对本隐私政策做出变更或修改。当我们对本隐私政策做出变更或修改的，我们将通过条码威视客户端公告或在适用的服务中予以公布。\r\n\r\n10.如何联系我们\r\n如果您对本同意书有任何疑问、意见或建议，请通过以下方式，与我们联系。\r\n地址：示例市示例区示例路1号\r\n邮编：000000\r\n电子邮箱：privacy@courier.example\r\n联系方式：000-00000000 ".Replace("[Date]", dateTimeStr);
        }

        /// <summary>
        /// 关闭
        /// </summary>
        private void pictureBox_close_Click(object sender, EventArgs e)
        {
            // Either close path ends the ShowDialog call in NoticeFrmShow and returns control
            // there.
            GC.Collect();
            this.Close();
        }

        private void btn_OK_Click(object sender, EventArgs e)
        {
            GC.Collect();
            this.Close();
        }

        /// <summary>
        /// Releases the designer container only when called from Dispose(), not from the finalizer,
        /// then lets the base form release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a 628 by 433 borderless form with a 37-pixel title strip docked on top holding
        /// the icon, title label and close icon. The policy text box sits below the strip from y
        /// 42, and the OK button is centred beneath it at x 276. Layout is suspended while controls
        /// are added and resumed at the end, so it is computed once. With no system border, the
        /// close icon is the only title-bar way to dismiss the window.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrivacyPolicyFrm));
            this.pnl_setFrmTitle = new System.Windows.Forms.Panel();
            this.pictureBox_close = new System.Windows.Forms.PictureBox();
            this.pictureBox35 = new System.Windows.Forms.PictureBox();
            this.label_title = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.rTB_PrivacyPolicyDetail = new System.Windows.Forms.RichTextBox();
            this.btn_OK = new System.Windows.Forms.Button();
            this.pnl_setFrmTitle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_close)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox35)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnl_setFrmTitle
            // 
            this.pnl_setFrmTitle.BackColor = System.Drawing.Color.FromArgb(78, 154, 219);
            this.pnl_setFrmTitle.Controls.Add(this.pictureBox_close);
            this.pnl_setFrmTitle.Controls.Add(this.pictureBox35);
            this.pnl_setFrmTitle.Controls.Add(this.label_title);
            this.pnl_setFrmTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnl_setFrmTitle.Location = new System.Drawing.Point(0, 0);
            this.pnl_setFrmTitle.Name = "pnl_setFrmTitle";
            this.pnl_setFrmTitle.Size = new System.Drawing.Size(626, 37);
            this.pnl_setFrmTitle.TabIndex = 1;
            // 
            // pictureBox_close
            // 
            this.pictureBox_close.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.pictureBox_close.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox_close.Image")));
            this.pictureBox_close.Location = new System.Drawing.Point(594, 9);
            this.pictureBox_close.Name = "pictureBox_close";
            this.pictureBox_close.Size = new System.Drawing.Size(20, 20);
            this.pictureBox_close.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox_close.TabIndex = 6;
            this.pictureBox_close.TabStop = false;
            this.pictureBox_close.Click += new System.EventHandler(this.pictureBox_close_Click);
            // 
            // pictureBox35
            // 
            this.pictureBox35.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox35.Image")));
            this.pictureBox35.Location = new System.Drawing.Point(8, 2);
            this.pictureBox35.Name = "pictureBox35";
            this.pictureBox35.Size = new System.Drawing.Size(34, 34);
            this.pictureBox35.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox35.TabIndex = 5;
            this.pictureBox35.TabStop = false;
            // 
            // label_title
            // 
            this.label_title.AutoSize = true;
            this.label_title.Font = new System.Drawing.Font("微软雅黑", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.label_title.ForeColor = System.Drawing.Color.White;
            this.label_title.Location = new System.Drawing.Point(47, 7);
            this.label_title.Name = "label_title";
            this.label_title.Size = new System.Drawing.Size(87, 24);
            this.label_title.TabIndex = 2;
            this.label_title.Text = "示例快递 ";
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.rTB_PrivacyPolicyDetail);
            this.panel1.Controls.Add(this.btn_OK);
            this.panel1.Controls.Add(this.pnl_setFrmTitle);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(628, 433);
            this.panel1.TabIndex = 2;
            // 
            // rTB_PrivacyPolicyDetail
            // 
            this.rTB_PrivacyPolicyDetail.Location = new System.Drawing.Point(3, 42);
            this.rTB_PrivacyPolicyDetail.Name = "rTB_PrivacyPolicyDetail";
            this.rTB_PrivacyPolicyDetail.Size = new System.Drawing.Size(620, 342);
            this.rTB_PrivacyPolicyDetail.TabIndex = 55;
            this.rTB_PrivacyPolicyDetail.Text = "";
            // 
            // btn_OK
            // 
            this.btn_OK.BackColor = System.Drawing.Color.FromArgb(78, 154, 219);
            this.btn_OK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btn_OK.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.btn_OK.ForeColor = System.Drawing.Color.White;
            this.btn_OK.Location = new System.Drawing.Point(276, 390);
            this.btn_OK.Name = "btn_OK";
            this.btn_OK.Size = new System.Drawing.Size(75, 30);
            this.btn_OK.TabIndex = 54;
            this.btn_OK.Text = "确定";
            this.btn_OK.UseVisualStyleBackColor = false;
            this.btn_OK.Click += new System.EventHandler(this.btn_OK_Click);
            // 
            // PrivacyPolicyFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(628, 433);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "PrivacyPolicyFrm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "PrivacyPolicyFrm";
            this.TopMost = true;
            this.pnl_setFrmTitle.ResumeLayout(false);
            this.pnl_setFrmTitle.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_close)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox35)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
