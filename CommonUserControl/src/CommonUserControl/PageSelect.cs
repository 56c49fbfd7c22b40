/*
 * A WinForms paging strip that shows up to ten page numbers at a time as owner-drawn tiles in a
 * ListView. Buttons beside the list step one page back or forward, or jump a whole batch of ten.
 * Its state is three integers: the page total, the current page and the first page of the shown
 * batch. Each click handler updates these, then either rebuilds the list through ShowPages or only
 * selects the new tile, and then raises PageChangedEvent with the old and new page. A rebuild
 * changes the list's width, and its SizeChanged handler then resizes the whole control.
 */
namespace CommonUserControl
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// 页码选择
    /// </summary>
    public class PageSelect : UserControl
    {
        /// <summary>
        /// Tile-view ListView holding one owner-drawn item per page of the shown batch; ShowPages
        /// sets its width from the item count.
        /// </summary>
        private ListView PageListView;//页数列表
        private Button PreviewPageBtn;//上一页按钮
        /// <summary>
        /// Visible only when the batch does not start at page 1; it jumps back to the last page of
        /// the previous batch.
        /// </summary>
        private Button LastBatchBtn;
        private Button NextPageBtn;//下一页按钮
        /// <summary>
        /// Visible only when the batch does not reach the last page; it jumps to the first page of
        /// the next batch.
        /// </summary>
        private Button NextBatchBtn;
        private Panel panel1;

        /// <summary>
        /// 增加事件不会被序列话到开发器
        /// 故采用此方式绑定事件
        /// </summary>
        public event PageChangedHandler PageChangedEvent;

        /// <summary>
        /// 页总数
        /// </summary>
        [Bindable(true)]
        public int Sum
        {
            get { return this.sum; }
            set
            {
                // Zero, negative or unchanged totals are ignored, so once the constructor has run
                // Sum stays at least 1.
                if (!this.sum.Equals(value) && value > 0)
                {
                    this.sum = value;
                    if (this.current > value) this.current = value;
                    // When the batch start lies past the new total, it moves to the start of the
                    // batch holding the last page, e.g. value 23 gives (22 / 10) * 10 + 1 = 21.
                    if (this.startPage > value) this.startPage = (value - 1) / this.pageContainerSize * this.pageContainerSize + 1;
                    this.ShowPages();
                }
            }
        }
        /// <summary>
        /// 当前页
        /// </summary>
        [Bindable(true)]
        public int Current
        {
            get { return this.current; }
            // Stored without a range check or redraw; the handlers in this class rebuild the list
            // or select the tile themselves after setting it.
            set { this.current = value; }
        }

        /// <summary>
        /// 列表显示页数
        /// </summary>
        private void ShowPages()
        {
            try
            {
                // The rebuild runs on the control's thread, through Invoke when called from another
                // thread, and any exception is logged below rather than passed to the caller.
                MethodInvoker rebuild = delegate
                {
                    PageListView.SuspendLayout();
                    // The handler is detached while items are cleared and re-added so the
                    // rebuild's own selection changes do not raise PageChangedEvent; it is
                    // reattached at the end.
                    PageListView.ItemSelectionChanged -= PageListView_ItemSelectionChanged;
                    PageListView.Items.Clear();
                    // The last page shown is startPage + 9 capped at Sum, e.g. startPage 11 with
                    // Sum 15 gives 15.
                    int endPage = this.startPage + this.pageContainerSize - 1 > this.Sum ? this.Sum : this.startPage + this.pageContainerSize - 1;

                    //最后按钮是否隐藏，只有总页数大于显示间距时显示
                    this.NextBatchBtn.Visible = !(endPage == this.Sum);
                    this.LastBatchBtn.Visible = !(this.startPage == 1);

                    for (int i = this.startPage; i <= endPage; i++)
                    {
                        var item = new ListViewItem()
                        {
                            Text = i.ToString(),
                            Selected = this.Current == i//当前页被选中
                        };
                        this.PageListView.Items.Add(item);
                    }
                    // The width fits the tiles exactly, e.g. 5 pages at tile width 24 give 5 * 24
                    // + 2 = 122; the resulting SizeChanged resizes the whole control.
                    this.PageListView.Width = (endPage - this.startPage + 1) * this.PageListView.TileSize.Width + 2;
                    PageListView.ResumeLayout();
                    PageListView.ItemSelectionChanged += PageListView_ItemSelectionChanged;
                };
                if (this.InvokeRequired) this.Invoke(rebuild); else rebuild();
            }
            catch (Exception ex)
            {
                common.LogHelper.Error("ShowPages", ex);
            }

        }
        /// <summary>
        /// 初始化页码选择
        /// </summary>
        public PageSelect()
        {
            InitializeComponent();
            // sum starts at 0, so this assignment passes the setter's change check and runs
            // ShowPages, replacing the three placeholder items from the designer with page 1.
            this.Sum = 1;
        }
        #region 页容器区
        /// <summary>
        /// 当前显示页码集合起始值
        /// </summary>
        private int startPage = 1;
        /// <summary>
        /// 页容器纳量
        /// </summary>
        private readonly int pageContainerSize = 10;

        /// <summary>
        /// 点击页码项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PageListView_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            // Deselections are ignored, so only selecting a different page counts as a change.
            if (e.IsSelected && !Convert.ToInt32(e.Item.Text).Equals(this.Current))
            {
                var oldValue = this.Current;
                // The new page number is read back from the clicked tile's text.
                this.Current = Convert.ToInt32(e.Item.Text);
                this.PageListView.Refresh();//强制立即刷新界面
                if (this.PageChangedEvent != null)//页码发生变化
                    this.PageChangedEvent(this, oldValue, this.Current);
            }
        }
        /// <summary>
        /// 点击上一批
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LastBatchBtn_Click(object sender, EventArgs e)
        {
            var oldValue = this.Current;

            // The current page becomes the last page of the previous batch, e.g. startPage 21
            // gives current 20 and startPage 11.
            this.Current = this.startPage - 1;
            this.startPage -= this.pageContainerSize;
            this.ShowPages();
            if (this.PageChangedEvent != null)//页码发生变化
                this.PageChangedEvent(this, oldValue, this.Current);
        }
        /// <summary>
        /// 点击下一批
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NextBatchBtn_Click(object sender, EventArgs e)
        {
            var oldValue = this.Current;

            // Moves to the next batch and makes its first page current, e.g. startPage 1 gives
            // startPage and current 11.
            this.startPage += this.pageContainerSize;
            this.Current = this.startPage;
            this.ShowPages();

            if (this.PageChangedEvent != null)//页码发生变化
                this.PageChangedEvent(this, oldValue, this.Current);
        }
        #endregion
        #region 左右按钮区
        /// <summary>
        /// 前一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PreviewPageBtn_Click(object sender, EventArgs e)
        {
            if (this.Current > 1)
            {
                var oldValue = this.Current;
                if (this.Current == this.startPage)//当前页码等于起始页码时，点击前一页，显示前一批页码
                {
                    // Stepping back from the batch's first page moves to the previous batch, e.g.
                    // startPage 11 and current 11 become startPage 1 and current 10, and the list
                    // is rebuilt.
                    this.startPage -= this.pageContainerSize;
                    this.Current--;
                    this.ShowPages();
                }
                else
                {
                    this.Current--;
                    // The tile index is the page's offset from startPage; Current is already
                    // updated, so the ItemSelectionChanged this raises sees no change and raises
                    // no second event.
                    this.PageListView.Items[this.Current - this.startPage].Selected = true;
                    this.PageListView.Refresh();
                }
                if (this.PageChangedEvent != null)//页码发生变化
                    this.PageChangedEvent(this, oldValue, this.Current);
            }

        }
        /// <summary>
        /// 后一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NextPageBtn_Click(object sender, EventArgs e)
        {
            if (this.Current < this.Sum)
            {
                var oldValue = this.Current;

                // When the current page is the batch's last tile (startPage + 9), startPage moves
                // to the next page, e.g. current 10 with startPage 1 gives startPage 11; otherwise
                // it stays.
                this.startPage = this.Current < this.startPage + this.pageContainerSize - 1 ? this.startPage : this.Current + 1;

                if (this.Current < this.startPage)//当前页码小于起始页码，点击后一页直接显示下一批页码
                {
                    this.Current++;
                    this.ShowPages();
                }
                else//当前页码展示在一批中，点击后一页，只切换当前指示页码
                {
                    this.Current++;
                    // Same offset rule as in PreviewPageBtn_Click: the tile for the new page sits
                    // at Current - startPage.
                    this.PageListView.Items[this.Current - this.startPage].Selected = true;
                    this.PageListView.Refresh();
                }
                if (this.PageChangedEvent != null)//页码发生变化
                    this.PageChangedEvent(this, oldValue, this.Current);
            }
        }
        /// <summary>
        /// 绘制页数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PageListView_DrawItem(object sender, DrawListViewItemEventArgs e)
        {
            // The text width is measured so the number can be centred horizontally in its tile;
            // the vertical offset is fixed at 4 pixels.
            var size = (int)e.Graphics.MeasureString(e.Item.Text, e.Item.Font).Width;//e.Graphics.MeasureString:返回指定string以指定的Font对象绘制、并用指定的SizeF对象格式化的大小
            // The highlight follows Current rather than the ListView's selection state, so a tile
            // is drawn as current only when its text equals the current page number.
            if (e.Item.Text.Equals(this.Current.ToString()))
            {
                e.Graphics.FillRectangle(new SolidBrush(Color.LightBlue), e.Bounds);//e.Graphics.FillRectangle:填充矩形
                e.Graphics.DrawString(e.Item.Text, e.Item.Font, new SolidBrush(Color.White), new Point(e.Bounds.Location.X + (e.Bounds.Width - size) / 2, 4));//e.Graphics.DrawString:在指定位置并且用指定的 Brush 和 Font 对象绘制指定的文本字符串
            }
            else
                e.Graphics.DrawString(e.Item.Text, e.Item.Font, new SolidBrush(Color.Black), new Point(e.Bounds.Location.X + (e.Bounds.Width - size) / 2, 4));
        }
        /// <summary>
        /// 属性changed-调节容器宽度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PageListView_SizeChanged(object sender, EventArgs e)
        {
            // The control's width is the list plus the two page buttons plus whichever batch
            // buttons ShowPages left visible.
            this.Width = this.PageListView.Width + this.PreviewPageBtn.Width + this.NextPageBtn.Width;//切换时调节容器
            if (this.NextBatchBtn.Visible)
                this.Width += this.NextBatchBtn.Width;
            if (this.LastBatchBtn.Visible)
                this.Width += this.LastBatchBtn.Width;
        }
        /// <summary>
        /// 属性changed- BackColor(切换皮肤使用)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PageSelect_BackColorChanged(object sender, EventArgs e)
        {
            // Keeps the list's background matched to the control's, since the list gets its own
            // BackColor in the designer code.
            this.PageListView.BackColor = this.BackColor;
        }
        #endregion
        #region 组件自动生成代码
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private IContainer components;
        /// <summary>
        /// Docking lays the parts out left to right as &lt;&lt;, …, the panel holding the page
        /// list, … and &gt;&gt;. OwnerDraw sends all tile painting to PageListView_DrawItem. The
        /// three placeholder items are replaced when the constructor sets Sum.
        /// </summary>
        private void InitializeComponent()
        {
            ListViewItem listViewItem1 = new ListViewItem("1");
            ListViewItem listViewItem2 = new ListViewItem("2");
            ListViewItem listViewItem3 = new ListViewItem("3");
            this.PreviewPageBtn = new System.Windows.Forms.Button();
            this.LastBatchBtn = new System.Windows.Forms.Button();
            this.PageListView = new System.Windows.Forms.ListView();
            this.NextBatchBtn = new System.Windows.Forms.Button();
            this.NextPageBtn = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // PreviewPageBtn
            // 
            this.PreviewPageBtn.Dock = System.Windows.Forms.DockStyle.Left;
            this.PreviewPageBtn.FlatAppearance.BorderSize = 0;
            this.PreviewPageBtn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.PreviewPageBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.PreviewPageBtn.Font = new System.Drawing.Font("宋体", 9F);
            this.PreviewPageBtn.Location = new System.Drawing.Point(0, 0);
            this.PreviewPageBtn.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.PreviewPageBtn.Name = "PreviewPageBtn";
            this.PreviewPageBtn.Size = new System.Drawing.Size(25, 43);
            this.PreviewPageBtn.TabIndex = 0;
            this.PreviewPageBtn.Text = "<<";
            this.PreviewPageBtn.UseVisualStyleBackColor = true;
            this.PreviewPageBtn.Click += new System.EventHandler(this.PreviewPageBtn_Click);
            // 
            // LastBatchBtn
            // 
            this.LastBatchBtn.AutoSize = true;
            this.LastBatchBtn.Dock = System.Windows.Forms.DockStyle.Left;
            this.LastBatchBtn.FlatAppearance.BorderSize = 0;
            this.LastBatchBtn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.LastBatchBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.LastBatchBtn.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.LastBatchBtn.Location = new System.Drawing.Point(25, 0);
            this.LastBatchBtn.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.LastBatchBtn.Name = "LastBatchBtn";
            this.LastBatchBtn.Size = new System.Drawing.Size(27, 43);
            this.LastBatchBtn.TabIndex = 4;
            this.LastBatchBtn.Text = "…";
            this.LastBatchBtn.UseVisualStyleBackColor = true;
            this.LastBatchBtn.Click += new System.EventHandler(this.LastBatchBtn_Click);
            // 
            // PageListView
            // 
            this.PageListView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.PageListView.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.PageListView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.PageListView.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.PageListView.HideSelection = false;
            this.PageListView.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem1,
            listViewItem2,
            listViewItem3});
            this.PageListView.Location = new System.Drawing.Point(0, 11);
            this.PageListView.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.PageListView.MultiSelect = false;
            this.PageListView.Name = "PageListView";
            this.PageListView.OwnerDraw = true;
            this.PageListView.RightToLeftLayout = true;
            this.PageListView.Scrollable = false;
            this.PageListView.Size = new System.Drawing.Size(182, 21);
            this.PageListView.TabIndex = 1;
            this.PageListView.TileSize = new System.Drawing.Size(24, 20);
            this.PageListView.UseCompatibleStateImageBehavior = false;
            this.PageListView.View = System.Windows.Forms.View.Tile;
            this.PageListView.DrawItem += new System.Windows.Forms.DrawListViewItemEventHandler(this.PageListView_DrawItem);
            this.PageListView.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.PageListView_ItemSelectionChanged);
            this.PageListView.SizeChanged += new System.EventHandler(this.PageListView_SizeChanged);
            // 
            // NextBatchBtn
            // 
            this.NextBatchBtn.Dock = System.Windows.Forms.DockStyle.Right;
            this.NextBatchBtn.FlatAppearance.BorderSize = 0;
            this.NextBatchBtn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.NextBatchBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.NextBatchBtn.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.NextBatchBtn.Location = new System.Drawing.Point(234, 0);
            this.NextBatchBtn.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.NextBatchBtn.Name = "NextBatchBtn";
            this.NextBatchBtn.Size = new System.Drawing.Size(27, 43);
            this.NextBatchBtn.TabIndex = 3;
            this.NextBatchBtn.Text = "…";
            this.NextBatchBtn.UseVisualStyleBackColor = true;
            this.NextBatchBtn.Click += new System.EventHandler(this.NextBatchBtn_Click);
            // 
            // NextPageBtn
            // 
            this.NextPageBtn.AutoSize = true;
            this.NextPageBtn.Dock = System.Windows.Forms.DockStyle.Right;
            this.NextPageBtn.FlatAppearance.BorderSize = 0;
            this.NextPageBtn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.NextPageBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.NextPageBtn.Font = new System.Drawing.Font("宋体", 9F);
            this.NextPageBtn.Location = new System.Drawing.Point(261, 0);
            this.NextPageBtn.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.NextPageBtn.Name = "NextPageBtn";
            this.NextPageBtn.Size = new System.Drawing.Size(27, 43);
            this.NextPageBtn.TabIndex = 2;
            this.NextPageBtn.Text = ">>";
            this.NextPageBtn.UseVisualStyleBackColor = true;
            this.NextPageBtn.Click += new System.EventHandler(this.NextPageBtn_Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.PageListView);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(52, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(182, 43);
            this.panel1.TabIndex = 5;
            // 
            // PageSelect
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.NextBatchBtn);
            this.Controls.Add(this.NextPageBtn);
            this.Controls.Add(this.LastBatchBtn);
            this.Controls.Add(this.PreviewPageBtn);
            this.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "PageSelect";
            this.Size = new System.Drawing.Size(288, 43);
            this.BackColorChanged += new System.EventHandler(this.PageSelect_BackColorChanged);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        /// <summary>
        /// 总页数
        /// </summary>
        private int sum;
        /// <summary>
        /// 当前页
        /// </summary>
        private int current = 1;
        #endregion

        /// <summary>
        /// 页码切换事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="oldPage"></param>
        /// <param name="newPage"></param>
        public delegate void PageChangedHandler(object sender, int oldPage, int newPage);
    }
}
