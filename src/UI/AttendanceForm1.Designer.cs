namespace UI
{
    partial class AttendanceForm1
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle9 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle10 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AttendanceForm1));
            this.gvTable = new System.Windows.Forms.DataGridView();
            this.panel1 = new System.Windows.Forms.Panel();
            this.button1 = new System.Windows.Forms.Button();
            this.pnRatio = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.btnStaff12 = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.btnStaff10 = new System.Windows.Forms.Button();
            this.lblCancel = new System.Windows.Forms.Label();
            this.lblCount = new System.Windows.Forms.Label();
            this.chkAfterSchool = new System.Windows.Forms.CheckBox();
            this.pnMeals = new System.Windows.Forms.Panel();
            this.chkMeals4 = new System.Windows.Forms.CheckBox();
            this.chkMeals3 = new System.Windows.Forms.CheckBox();
            this.chkMeals2 = new System.Windows.Forms.CheckBox();
            this.chkMeals1 = new System.Windows.Forms.CheckBox();
            this.chkMeals0 = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.chkAllClients = new System.Windows.Forms.CheckBox();
            this.cobGroup = new System.Windows.Forms.ComboBox();
            this.radioButton6 = new System.Windows.Forms.RadioButton();
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.gvFooter = new System.Windows.Forms.DataGridView();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton2 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton3 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton4 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton5 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton6 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton7 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton8 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton9 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton11 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton10 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton12 = new System.Windows.Forms.ToolStripButton();
            ((System.ComponentModel.ISupportInitialize)(this.gvTable)).BeginInit();
            this.panel1.SuspendLayout();
            this.pnRatio.SuspendLayout();
            this.pnMeals.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gvFooter)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // gvTable
            // 
            this.gvTable.AllowUserToAddRows = false;
            this.gvTable.AllowUserToDeleteRows = false;
            this.gvTable.AllowUserToResizeColumns = false;
            this.gvTable.AllowUserToResizeRows = false;
            this.gvTable.BackgroundColor = System.Drawing.SystemColors.Window;
            this.gvTable.BorderStyle = System.Windows.Forms.BorderStyle.None;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.gvTable.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle4;
            this.gvTable.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle5.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle5.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle5.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle5.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle5.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.gvTable.DefaultCellStyle = dataGridViewCellStyle5;
            this.gvTable.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gvTable.Location = new System.Drawing.Point(3, 92);
            this.gvTable.MultiSelect = false;
            this.gvTable.Name = "gvTable";
            this.gvTable.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle6.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle6.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle6.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle6.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle6.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.gvTable.RowHeadersDefaultCellStyle = dataGridViewCellStyle6;
            dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.gvTable.RowsDefaultCellStyle = dataGridViewCellStyle7;
            this.gvTable.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.gvTable.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.gvTable.Size = new System.Drawing.Size(1251, 540);
            this.gvTable.TabIndex = 3;
            this.gvTable.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.gvTable_CellContentClick);
            this.gvTable.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.gvTable_CellEnter);
            this.gvTable.CellLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.gvTable_CellLeave);
            this.gvTable.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.gvTable_CellMouseDoubleClick);
            this.gvTable.CellMouseEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.gvTable_CellMouseEnter);
            this.gvTable.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.gvTable_CellPainting);
            this.gvTable.ColumnDividerDoubleClick += new System.Windows.Forms.DataGridViewColumnDividerDoubleClickEventHandler(this.gvTable_ColumnDividerDoubleClick);
            this.gvTable.SelectionChanged += new System.EventHandler(this.gvTable_SelectionChanged);
            this.gvTable.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.gvTable_KeyPress);
            // 
            // panel1
            // 
            this.panel1.AutoSize = true;
            this.panel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panel1.Controls.Add(this.button1);
            this.panel1.Controls.Add(this.pnRatio);
            this.panel1.Controls.Add(this.lblCancel);
            this.panel1.Controls.Add(this.lblCount);
            this.panel1.Controls.Add(this.chkAfterSchool);
            this.panel1.Controls.Add(this.pnMeals);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.chkAllClients);
            this.panel1.Controls.Add(this.cobGroup);
            this.panel1.Controls.Add(this.radioButton6);
            this.panel1.Controls.Add(this.radioButton1);
            this.panel1.Location = new System.Drawing.Point(3, 28);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(852, 58);
            this.panel1.TabIndex = 14;
            // 
            // button1
            // 
            this.button1.Image = global::ChildCare.Properties.Resources.print;
            this.button1.Location = new System.Drawing.Point(724, 26);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(111, 23);
            this.button1.TabIndex = 38;
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click_2);
            // 
            // pnRatio
            // 
            this.pnRatio.AutoSize = true;
            this.pnRatio.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnRatio.Controls.Add(this.label2);
            this.pnRatio.Controls.Add(this.btnStaff12);
            this.pnRatio.Controls.Add(this.label3);
            this.pnRatio.Controls.Add(this.btnStaff10);
            this.pnRatio.Location = new System.Drawing.Point(273, 4);
            this.pnRatio.Name = "pnRatio";
            this.pnRatio.Size = new System.Drawing.Size(166, 51);
            this.pnRatio.TabIndex = 37;
            this.pnRatio.Visible = false;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 6);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(79, 13);
            this.label2.TabIndex = 35;
            this.label2.Text = "Staff At 10 AM:";
            // 
            // btnStaff12
            // 
            this.btnStaff12.Location = new System.Drawing.Point(88, 25);
            this.btnStaff12.Name = "btnStaff12";
            this.btnStaff12.Size = new System.Drawing.Size(75, 23);
            this.btnStaff12.TabIndex = 34;
            this.btnStaff12.UseVisualStyleBackColor = true;
            this.btnStaff12.Click += new System.EventHandler(this.btnStaff12_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(3, 29);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(79, 13);
            this.label3.TabIndex = 36;
            this.label3.Text = "Staff At 12 AM:";
            // 
            // btnStaff10
            // 
            this.btnStaff10.Location = new System.Drawing.Point(88, 1);
            this.btnStaff10.Name = "btnStaff10";
            this.btnStaff10.Size = new System.Drawing.Size(75, 23);
            this.btnStaff10.TabIndex = 33;
            this.btnStaff10.UseVisualStyleBackColor = true;
            this.btnStaff10.Click += new System.EventHandler(this.btnStaff10_Click);
            // 
            // lblCancel
            // 
            this.lblCancel.AutoSize = true;
            this.lblCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lblCancel.Location = new System.Drawing.Point(849, 7);
            this.lblCancel.Name = "lblCancel";
            this.lblCancel.Size = new System.Drawing.Size(0, 13);
            this.lblCancel.TabIndex = 32;
            // 
            // lblCount
            // 
            this.lblCount.AutoSize = true;
            this.lblCount.Location = new System.Drawing.Point(724, 31);
            this.lblCount.Name = "lblCount";
            this.lblCount.Size = new System.Drawing.Size(0, 13);
            this.lblCount.TabIndex = 29;
            // 
            // chkAfterSchool
            // 
            this.chkAfterSchool.AutoSize = true;
            this.chkAfterSchool.Location = new System.Drawing.Point(724, 5);
            this.chkAfterSchool.Name = "chkAfterSchool";
            this.chkAfterSchool.Size = new System.Drawing.Size(119, 17);
            this.chkAfterSchool.TabIndex = 28;
            this.chkAfterSchool.Tag = "AFTERSCHOOL";
            this.chkAfterSchool.Text = "PRE-K After School";
            this.chkAfterSchool.UseVisualStyleBackColor = true;
            this.chkAfterSchool.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // pnMeals
            // 
            this.pnMeals.Controls.Add(this.chkMeals4);
            this.pnMeals.Controls.Add(this.chkMeals3);
            this.pnMeals.Controls.Add(this.chkMeals2);
            this.pnMeals.Controls.Add(this.chkMeals1);
            this.pnMeals.Controls.Add(this.chkMeals0);
            this.pnMeals.Location = new System.Drawing.Point(466, 3);
            this.pnMeals.Name = "pnMeals";
            this.pnMeals.Size = new System.Drawing.Size(251, 48);
            this.pnMeals.TabIndex = 26;
            // 
            // chkMeals4
            // 
            this.chkMeals4.AutoSize = true;
            this.chkMeals4.Location = new System.Drawing.Point(185, 5);
            this.chkMeals4.Name = "chkMeals4";
            this.chkMeals4.Size = new System.Drawing.Size(60, 17);
            this.chkMeals4.TabIndex = 4;
            this.chkMeals4.Tag = "4";
            this.chkMeals4.Text = "Supper";
            this.chkMeals4.UseVisualStyleBackColor = true;
            this.chkMeals4.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // chkMeals3
            // 
            this.chkMeals3.AutoSize = true;
            this.chkMeals3.Location = new System.Drawing.Point(97, 21);
            this.chkMeals3.Name = "chkMeals3";
            this.chkMeals3.Size = new System.Drawing.Size(82, 17);
            this.chkMeals3.TabIndex = 3;
            this.chkMeals3.Tag = "3";
            this.chkMeals3.Text = "P.M. Snack";
            this.chkMeals3.UseVisualStyleBackColor = true;
            this.chkMeals3.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // chkMeals2
            // 
            this.chkMeals2.AutoSize = true;
            this.chkMeals2.Location = new System.Drawing.Point(97, 2);
            this.chkMeals2.Name = "chkMeals2";
            this.chkMeals2.Size = new System.Drawing.Size(56, 17);
            this.chkMeals2.TabIndex = 2;
            this.chkMeals2.Tag = "2";
            this.chkMeals2.Text = "Lunch";
            this.chkMeals2.UseVisualStyleBackColor = true;
            this.chkMeals2.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // chkMeals1
            // 
            this.chkMeals1.AutoSize = true;
            this.chkMeals1.Location = new System.Drawing.Point(4, 21);
            this.chkMeals1.Name = "chkMeals1";
            this.chkMeals1.Size = new System.Drawing.Size(82, 17);
            this.chkMeals1.TabIndex = 1;
            this.chkMeals1.Tag = "1";
            this.chkMeals1.Text = "A.M. Snack";
            this.chkMeals1.UseVisualStyleBackColor = true;
            this.chkMeals1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // chkMeals0
            // 
            this.chkMeals0.AutoSize = true;
            this.chkMeals0.Location = new System.Drawing.Point(3, 2);
            this.chkMeals0.Name = "chkMeals0";
            this.chkMeals0.Size = new System.Drawing.Size(71, 17);
            this.chkMeals0.TabIndex = 0;
            this.chkMeals0.Tag = "0";
            this.chkMeals0.Text = "Breakfast";
            this.chkMeals0.UseVisualStyleBackColor = true;
            this.chkMeals0.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 36);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(39, 13);
            this.label1.TabIndex = 25;
            this.label1.Text = "Group:";
            // 
            // chkAllClients
            // 
            this.chkAllClients.AutoSize = true;
            this.chkAllClients.Location = new System.Drawing.Point(97, 8);
            this.chkAllClients.Name = "chkAllClients";
            this.chkAllClients.Size = new System.Drawing.Size(68, 17);
            this.chkAllClients.TabIndex = 15;
            this.chkAllClients.Text = "AllClients";
            this.chkAllClients.UseVisualStyleBackColor = true;
            this.chkAllClients.CheckedChanged += new System.EventHandler(this.chkAllClients_CheckedChanged);
            // 
            // cobGroup
            // 
            this.cobGroup.DisplayMember = "Name";
            this.cobGroup.FormattingEnabled = true;
            this.cobGroup.Location = new System.Drawing.Point(53, 31);
            this.cobGroup.Name = "cobGroup";
            this.cobGroup.Size = new System.Drawing.Size(186, 21);
            this.cobGroup.TabIndex = 20;
            this.cobGroup.SelectedIndexChanged += new System.EventHandler(this.cobGroup_SelectedIndexChanged);
            // 
            // radioButton6
            // 
            this.radioButton6.Appearance = System.Windows.Forms.Appearance.Button;
            this.radioButton6.AutoSize = true;
            this.radioButton6.Location = new System.Drawing.Point(53, 5);
            this.radioButton6.Name = "radioButton6";
            this.radioButton6.Size = new System.Drawing.Size(38, 23);
            this.radioButton6.TabIndex = 10;
            this.radioButton6.Tag = "DEL";
            this.radioButton6.Text = "DEL";
            this.radioButton6.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.radioButton6.UseVisualStyleBackColor = true;
            this.radioButton6.CheckedChanged += new System.EventHandler(this.ActionType_Changed);
            // 
            // radioButton1
            // 
            this.radioButton1.Appearance = System.Windows.Forms.Appearance.Button;
            this.radioButton1.AutoSize = true;
            this.radioButton1.BackColor = System.Drawing.Color.Teal;
            this.radioButton1.Checked = true;
            this.radioButton1.FlatAppearance.CheckedBackColor = System.Drawing.Color.Teal;
            this.radioButton1.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Teal;
            this.radioButton1.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Teal;
            this.radioButton1.ForeColor = System.Drawing.Color.White;
            this.radioButton1.Location = new System.Drawing.Point(3, 4);
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.Size = new System.Drawing.Size(44, 23);
            this.radioButton1.TabIndex = 4;
            this.radioButton1.TabStop = true;
            this.radioButton1.Tag = "VISIT";
            this.radioButton1.Text = "VISIT";
            this.radioButton1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.radioButton1.UseVisualStyleBackColor = false;
            this.radioButton1.CheckedChanged += new System.EventHandler(this.ActionType_Changed);
            // 
            // gvFooter
            // 
            this.gvFooter.AllowUserToAddRows = false;
            this.gvFooter.AllowUserToDeleteRows = false;
            this.gvFooter.AllowUserToResizeColumns = false;
            this.gvFooter.AllowUserToResizeRows = false;
            this.gvFooter.BackgroundColor = System.Drawing.SystemColors.Window;
            this.gvFooter.BorderStyle = System.Windows.Forms.BorderStyle.None;
            dataGridViewCellStyle8.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle8.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle8.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle8.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle8.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle8.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle8.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.gvFooter.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle8;
            this.gvFooter.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle9.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle9.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle9.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle9.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle9.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle9.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle9.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.gvFooter.DefaultCellStyle = dataGridViewCellStyle9;
            this.gvFooter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gvFooter.Location = new System.Drawing.Point(3, 638);
            this.gvFooter.MultiSelect = false;
            this.gvFooter.Name = "gvFooter";
            dataGridViewCellStyle10.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle10.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle10.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle10.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle10.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle10.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle10.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.gvFooter.RowHeadersDefaultCellStyle = dataGridViewCellStyle10;
            this.gvFooter.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.gvFooter.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.gvFooter.Size = new System.Drawing.Size(1251, 44);
            this.gvFooter.TabIndex = 12;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.gvFooter, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.gvTable, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.toolStrip1, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(1257, 685);
            this.tableLayoutPanel1.TabIndex = 15;
            // 
            // toolStrip1
            // 
            this.toolStrip1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButton1,
            this.toolStripButton2,
            this.toolStripButton3,
            this.toolStripButton4,
            this.toolStripButton5,
            this.toolStripButton6,
            this.toolStripButton7,
            this.toolStripButton8,
            this.toolStripButton9,
            this.toolStripButton11,
            this.toolStripButton12,
            this.toolStripButton10});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(1257, 25);
            this.toolStrip1.TabIndex = 15;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.Image = global::ChildCare.Properties.Resources.print;
            this.toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Size = new System.Drawing.Size(88, 22);
            this.toolStripButton1.Text = "Attendance";
            this.toolStripButton1.Click += new System.EventHandler(this.toolStripButton1_Click);
            // 
            // toolStripButton2
            // 
            this.toolStripButton2.Image = global::ChildCare.Properties.Resources.print;
            this.toolStripButton2.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton2.Name = "toolStripButton2";
            this.toolStripButton2.Size = new System.Drawing.Size(68, 22);
            this.toolStripButton2.Text = "Statistic";
            this.toolStripButton2.Click += new System.EventHandler(this.toolStripButton2_Click);
            // 
            // toolStripButton3
            // 
            this.toolStripButton3.Image = global::ChildCare.Properties.Resources.print;
            this.toolStripButton3.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton3.Name = "toolStripButton3";
            this.toolStripButton3.Size = new System.Drawing.Size(66, 22);
            this.toolStripButton3.Text = "Phones";
            this.toolStripButton3.Click += new System.EventHandler(this.toolStripButton3_Click);
            // 
            // toolStripButton4
            // 
            this.toolStripButton4.Image = global::ChildCare.Properties.Resources.arrowup;
            this.toolStripButton4.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton4.Name = "toolStripButton4";
            this.toolStripButton4.Size = new System.Drawing.Size(127, 22);
            this.toolStripButton4.Text = "Emails for Copying";
            this.toolStripButton4.Click += new System.EventHandler(this.toolStripButton4_Click);
            // 
            // toolStripButton5
            // 
            this.toolStripButton5.Image = global::ChildCare.Properties.Resources.arrowup;
            this.toolStripButton5.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton5.Name = "toolStripButton5";
            this.toolStripButton5.Size = new System.Drawing.Size(114, 22);
            this.toolStripButton5.Text = "Birthdays to CSV";
            this.toolStripButton5.Click += new System.EventHandler(this.toolStripButton5_Click);
            // 
            // toolStripButton6
            // 
            this.toolStripButton6.Image = global::ChildCare.Properties.Resources.arrowup;
            this.toolStripButton6.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton6.Name = "toolStripButton6";
            this.toolStripButton6.Size = new System.Drawing.Size(79, 22);
            this.toolStripButton6.Text = "Payments";
            this.toolStripButton6.Click += new System.EventHandler(this.toolStripButton6_Click);
            // 
            // toolStripButton7
            // 
            this.toolStripButton7.Image = global::ChildCare.Properties.Resources.print;
            this.toolStripButton7.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton7.Name = "toolStripButton7";
            this.toolStripButton7.Size = new System.Drawing.Size(113, 22);
            this.toolStripButton7.Text = "Ratio Per Month";
            this.toolStripButton7.Click += new System.EventHandler(this.toolStripButton7_Click);
            // 
            // toolStripButton8
            // 
            this.toolStripButton8.Image = global::ChildCare.Properties.Resources.print;
            this.toolStripButton8.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton8.Name = "toolStripButton8";
            this.toolStripButton8.Size = new System.Drawing.Size(112, 22);
            this.toolStripButton8.Text = "Weekly Sign List";
            this.toolStripButton8.Click += new System.EventHandler(this.toolStripButton8_Click);
            // 
            // toolStripButton9
            // 
            this.toolStripButton9.Image = global::ChildCare.Properties.Resources.print;
            this.toolStripButton9.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton9.Name = "toolStripButton9";
            this.toolStripButton9.Size = new System.Drawing.Size(63, 22);
            this.toolStripButton9.Text = "Pickup";
            this.toolStripButton9.Click += new System.EventHandler(this.toolStripButton9_Click);
            // 
            // toolStripButton11
            // 
            this.toolStripButton11.Image = global::ChildCare.Properties.Resources.print;
            this.toolStripButton11.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton11.Name = "toolStripButton11";
            this.toolStripButton11.Size = new System.Drawing.Size(68, 22);
            this.toolStripButton11.Text = "Dropoff";
            this.toolStripButton11.Click += new System.EventHandler(this.toolStripButton11_Click);
            // 
            // toolStripButton10
            // 
            this.toolStripButton10.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton10.Image")));
            this.toolStripButton10.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton10.Name = "toolStripButton10";
            this.toolStripButton10.Size = new System.Drawing.Size(117, 22);
            this.toolStripButton10.Text = "Attendance NEW";
            this.toolStripButton10.Visible = false;
            this.toolStripButton10.Click += new System.EventHandler(this.toolStripButton10_Click);
            // 
            // toolStripButton12
            // 
            this.toolStripButton12.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButton12.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton12.Image")));
            this.toolStripButton12.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton12.Name = "toolStripButton12";
            this.toolStripButton12.Size = new System.Drawing.Size(114, 22);
            this.toolStripButton12.Text = "To My Bright Wheel";
            this.toolStripButton12.Click += new System.EventHandler(this.toolStripButton12_Click);
            // 
            // AttendanceForm1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(1257, 685);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "AttendanceForm1";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.AttendanceForm1_Load);
            this.Resize += new System.EventHandler(this.AttendanceForm1_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.gvTable)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.pnRatio.ResumeLayout(false);
            this.pnRatio.PerformLayout();
            this.pnMeals.ResumeLayout(false);
            this.pnMeals.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gvFooter)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.CheckBox chkAllClients;
        private System.Windows.Forms.ComboBox cobGroup;
        private System.Windows.Forms.RadioButton radioButton6;
        private System.Windows.Forms.RadioButton radioButton1;
        private System.Windows.Forms.DataGridView gvTable;
        private System.Windows.Forms.DataGridView gvFooter;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblCount;
        private System.Windows.Forms.CheckBox chkAfterSchool;
        private System.Windows.Forms.Panel pnMeals;
        private System.Windows.Forms.CheckBox chkMeals4;
        private System.Windows.Forms.CheckBox chkMeals3;
        private System.Windows.Forms.CheckBox chkMeals2;
        private System.Windows.Forms.CheckBox chkMeals1;
        private System.Windows.Forms.CheckBox chkMeals0;
        private System.Windows.Forms.Label lblCancel;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton toolStripButton1;
        private System.Windows.Forms.ToolStripButton toolStripButton2;
        private System.Windows.Forms.ToolStripButton toolStripButton3;
        private System.Windows.Forms.ToolStripButton toolStripButton4;
        private System.Windows.Forms.ToolStripButton toolStripButton5;
        private System.Windows.Forms.ToolStripButton toolStripButton6;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnStaff12;
        private System.Windows.Forms.Button btnStaff10;
        private System.Windows.Forms.Panel pnRatio;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ToolStripButton toolStripButton7;
        private System.Windows.Forms.ToolStripButton toolStripButton8;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.ToolStripButton toolStripButton9;
        private System.Windows.Forms.ToolStripButton toolStripButton10;
        private System.Windows.Forms.ToolStripButton toolStripButton11;
        private System.Windows.Forms.ToolStripButton toolStripButton12;
    }
}
