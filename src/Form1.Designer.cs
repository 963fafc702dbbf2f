namespace Pelberia
{
    partial class Form1
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.nextFigureToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.backFigureToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
            this.LImage = new System.Windows.Forms.ToolStripMenuItem();
            this.delFilesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.speedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Bigger = new System.Windows.Forms.ToolStripMenuItem();
            this.Smaller = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.backGrColorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.imagToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripTextBox1 = new System.Windows.Forms.ToolStripTextBox();
            this.cb1 = new System.Windows.Forms.ToolStripComboBox();
            this.tb1 = new System.Windows.Forms.ToolStripTextBox();
            this.tb2 = new System.Windows.Forms.ToolStripTextBox();
            this.tb3 = new System.Windows.Forms.ToolStripTextBox();
            this.chFL = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem6 = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.HideMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.showMenuToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.fullScreenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.noFullScreenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.cangeFullScreenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.colorDialog1 = new System.Windows.Forms.ColorDialog();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.imageList2 = new System.Windows.Forms.ImageList(this.components);
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.menuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.speedToolStripMenuItem,
            this.viewToolStripMenuItem,
            this.toolStripTextBox1,
            this.cb1,
            this.tb1,
            this.tb2,
            this.tb3,
            this.chFL,
            this.toolStripMenuItem6,
            this.helpToolStripMenuItem,
            this.aboutToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(1005, 27);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.nextFigureToolStripMenuItem,
            this.backFigureToolStripMenuItem,
            this.toolStripMenuItem4,
            this.LImage,
            this.delFilesToolStripMenuItem,
            this.toolStripSeparator1,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.fileToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(38, 23);
            this.fileToolStripMenuItem.Text = "&File";
            // 
            // nextFigureToolStripMenuItem
            // 
            this.nextFigureToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.nextFigureToolStripMenuItem.Name = "nextFigureToolStripMenuItem";
            this.nextFigureToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.Z)));
            this.nextFigureToolStripMenuItem.Size = new System.Drawing.Size(252, 22);
            this.nextFigureToolStripMenuItem.Text = "Next Figure";
            this.nextFigureToolStripMenuItem.Click += new System.EventHandler(this.nextFigureToolStripMenuItem_Click);
            // 
            // backFigureToolStripMenuItem
            // 
            this.backFigureToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.backFigureToolStripMenuItem.Name = "backFigureToolStripMenuItem";
            this.backFigureToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.X)));
            this.backFigureToolStripMenuItem.Size = new System.Drawing.Size(252, 22);
            this.backFigureToolStripMenuItem.Text = "Back Figure";
            this.backFigureToolStripMenuItem.Click += new System.EventHandler(this.backFigureToolStripMenuItem_Click);
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new System.Drawing.Size(249, 6);
            // 
            // LImage
            // 
            this.LImage.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.LImage.Name = "LImage";
            this.LImage.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.L)));
            this.LImage.Size = new System.Drawing.Size(252, 22);
            this.LImage.Text = "Load Image for effects";
            this.LImage.Click += new System.EventHandler(this.LImage_Click);
            // 
            // delFilesToolStripMenuItem
            // 
            this.delFilesToolStripMenuItem.ForeColor = System.Drawing.Color.Blue;
            this.delFilesToolStripMenuItem.Name = "delFilesToolStripMenuItem";
            this.delFilesToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.D)));
            this.delFilesToolStripMenuItem.Size = new System.Drawing.Size(252, 22);
            this.delFilesToolStripMenuItem.Text = "Delete Image from Effects";
            this.delFilesToolStripMenuItem.Click += new System.EventHandler(this.delFilesToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(249, 6);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.E)));
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(252, 22);
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // speedToolStripMenuItem
            // 
            this.speedToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.Bigger,
            this.Smaller});
            this.speedToolStripMenuItem.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.speedToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.speedToolStripMenuItem.Name = "speedToolStripMenuItem";
            this.speedToolStripMenuItem.Size = new System.Drawing.Size(54, 23);
            this.speedToolStripMenuItem.Text = "Sp&eed";
            // 
            // Bigger
            // 
            this.Bigger.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.Bigger.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.Bigger.Name = "Bigger";
            this.Bigger.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.B)));
            this.Bigger.Size = new System.Drawing.Size(159, 22);
            this.Bigger.Text = "Bigger";
            this.Bigger.Click += new System.EventHandler(this.Bigger_Click);
            // 
            // Smaller
            // 
            this.Smaller.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.Smaller.Name = "Smaller";
            this.Smaller.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.S)));
            this.Smaller.Size = new System.Drawing.Size(159, 22);
            this.Smaller.Text = "Smaller";
            this.Smaller.Click += new System.EventHandler(this.Smaller_Click);
            // 
            // viewToolStripMenuItem
            // 
            this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.backGrColorToolStripMenuItem,
            this.imagToolStripMenuItem});
            this.viewToolStripMenuItem.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.viewToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            this.viewToolStripMenuItem.Size = new System.Drawing.Size(47, 23);
            this.viewToolStripMenuItem.Text = "&View";
            // 
            // backGrColorToolStripMenuItem
            // 
            this.backGrColorToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.backGrColorToolStripMenuItem.Name = "backGrColorToolStripMenuItem";
            this.backGrColorToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.G)));
            this.backGrColorToolStripMenuItem.Size = new System.Drawing.Size(207, 22);
            this.backGrColorToolStripMenuItem.Text = "BackGroundColor";
            this.backGrColorToolStripMenuItem.Click += new System.EventHandler(this.backGrColorToolStripMenuItem_Click);
            // 
            // imagToolStripMenuItem
            // 
            this.imagToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.imagToolStripMenuItem.Name = "imagToolStripMenuItem";
            this.imagToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.I)));
            this.imagToolStripMenuItem.Size = new System.Drawing.Size(207, 22);
            this.imagToolStripMenuItem.Text = "Change Image";
            this.imagToolStripMenuItem.Click += new System.EventHandler(this.imagToolStripMenuItem_Click);
            // 
            // toolStripTextBox1
            // 
            this.toolStripTextBox1.Font = new System.Drawing.Font("Times New Roman", 9.75F, System.Drawing.FontStyle.Bold);
            this.toolStripTextBox1.ForeColor = System.Drawing.Color.Green;
            this.toolStripTextBox1.Name = "toolStripTextBox1";
            this.toolStripTextBox1.ReadOnly = true;
            this.toolStripTextBox1.Size = new System.Drawing.Size(120, 23);
            this.toolStripTextBox1.Text = "Figures Moving->";
            // 
            // cb1
            // 
            this.cb1.Font = new System.Drawing.Font("Times New Roman", 9.75F, System.Drawing.FontStyle.Bold);
            this.cb1.ForeColor = System.Drawing.Color.Green;
            this.cb1.Items.AddRange(new object[] {
            "Lines",
            "Circles",
            "Stars",
            "Devilry",
            "Square 1",
            "Square 2",
            "Square 3",
            "Square 4",
            "Cirkle 1",
            "Cirkle 2",
            "Cirkle 3",
            "Cirkle 4",
            "Figure 1",
            "Figure 2",
            "Figure 3",
            "Figure 4",
            "Figure 5",
            "Flame",
            "Flight Bumblebee",
            "Candle Big",
            "Candle Smoll",
            "Above Ocean",
            "Chess Board",
            "Spiral",
            "Firework 1",
            "Firework 2",
            "Firework 3",
            "Firework 4",
            "Snow 1",
            "Snow 2",
            "Snow 3",
            "Rain 1",
            "Rain 2",
            "Reflection 1",
            "Reflection 2",
            "Reflection 3",
            "Lens",
            "Cylinder",
            "Sphere",
            "Cone"});
            this.cb1.Name = "cb1";
            this.cb1.Size = new System.Drawing.Size(170, 23);
            this.cb1.Text = "Choose Figure";
            this.cb1.SelectedIndexChanged += new System.EventHandler(this.cb1_SelectedIndexChanged);
            // 
            // tb1
            // 
            this.tb1.Font = new System.Drawing.Font("Times New Roman", 9.75F, System.Drawing.FontStyle.Bold);
            this.tb1.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.tb1.Name = "tb1";
            this.tb1.ReadOnly = true;
            this.tb1.Size = new System.Drawing.Size(60, 23);
            this.tb1.Text = "Speed->";
            // 
            // tb2
            // 
            this.tb2.Font = new System.Drawing.Font("Times New Roman", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.tb2.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.tb2.Name = "tb2";
            this.tb2.ReadOnly = true;
            this.tb2.Size = new System.Drawing.Size(60, 23);
            this.tb2.Text = "100";
            // 
            // tb3
            // 
            this.tb3.Font = new System.Drawing.Font("Times New Roman", 9.75F, System.Drawing.FontStyle.Bold);
            this.tb3.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.tb3.Name = "tb3";
            this.tb3.ReadOnly = true;
            this.tb3.Size = new System.Drawing.Size(60, 23);
            this.tb3.Text = "Lin/sec.";
            // 
            // chFL
            // 
            this.chFL.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold);
            this.chFL.ForeColor = System.Drawing.Color.Olive;
            this.chFL.Name = "chFL";
            this.chFL.Size = new System.Drawing.Size(125, 23);
            this.chFL.Text = "Change Full Screen";
            this.chFL.Click += new System.EventHandler(this.chFL_Click);
            // 
            // toolStripMenuItem6
            // 
            this.toolStripMenuItem6.Name = "toolStripMenuItem6";
            this.toolStripMenuItem6.Size = new System.Drawing.Size(23, 23);
            this.toolStripMenuItem6.Text = "|";
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.helpToolStripMenuItem.ForeColor = System.Drawing.Color.Olive;
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(43, 23);
            this.helpToolStripMenuItem.Text = "Help";
            this.helpToolStripMenuItem.Click += new System.EventHandler(this.helpToolStripMenuItem_Click);
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.aboutToolStripMenuItem.ForeColor = System.Drawing.Color.Olive;
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(52, 23);
            this.aboutToolStripMenuItem.Text = "About";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.White;
            this.pictureBox1.ContextMenuStrip = this.contextMenuStrip1;
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox1.Location = new System.Drawing.Point(0, 27);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(1005, 474);
            this.pictureBox1.TabIndex = 2;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.ClientSizeChanged += new System.EventHandler(this.pictureBox1_ClientSizeChanged);
            this.pictureBox1.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBox1_Paint);
            this.pictureBox1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseMove);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem1,
            this.HideMenu,
            this.showMenuToolStripMenuItem,
            this.toolStripMenuItem2,
            this.fullScreenToolStripMenuItem,
            this.noFullScreenToolStripMenuItem,
            this.toolStripMenuItem3,
            this.cangeFullScreenToolStripMenuItem,
            this.toolStripMenuItem5,
            this.exitToolStripMenuItem1});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(218, 160);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(214, 6);
            // 
            // HideMenu
            // 
            this.HideMenu.Font = new System.Drawing.Font("Times New Roman", 9.75F, System.Drawing.FontStyle.Bold);
            this.HideMenu.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.HideMenu.Name = "HideMenu";
            this.HideMenu.Size = new System.Drawing.Size(217, 22);
            this.HideMenu.Text = "Hide Menu";
            this.HideMenu.Click += new System.EventHandler(this.HideMenu_Click);
            // 
            // showMenuToolStripMenuItem
            // 
            this.showMenuToolStripMenuItem.Font = new System.Drawing.Font("Times New Roman", 9.75F, System.Drawing.FontStyle.Bold);
            this.showMenuToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.showMenuToolStripMenuItem.Name = "showMenuToolStripMenuItem";
            this.showMenuToolStripMenuItem.Size = new System.Drawing.Size(217, 22);
            this.showMenuToolStripMenuItem.Text = "Show Menu";
            this.showMenuToolStripMenuItem.Click += new System.EventHandler(this.showMenu_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(214, 6);
            // 
            // fullScreenToolStripMenuItem
            // 
            this.fullScreenToolStripMenuItem.Font = new System.Drawing.Font("Times New Roman", 9.75F, System.Drawing.FontStyle.Bold);
            this.fullScreenToolStripMenuItem.ForeColor = System.Drawing.Color.Purple;
            this.fullScreenToolStripMenuItem.Name = "fullScreenToolStripMenuItem";
            this.fullScreenToolStripMenuItem.Size = new System.Drawing.Size(217, 22);
            this.fullScreenToolStripMenuItem.Text = "Full Screen";
            this.fullScreenToolStripMenuItem.Click += new System.EventHandler(this.fullScreenToolStripMenuItem_Click);
            // 
            // noFullScreenToolStripMenuItem
            // 
            this.noFullScreenToolStripMenuItem.Font = new System.Drawing.Font("Times New Roman", 9.75F, System.Drawing.FontStyle.Bold);
            this.noFullScreenToolStripMenuItem.ForeColor = System.Drawing.Color.Purple;
            this.noFullScreenToolStripMenuItem.Name = "noFullScreenToolStripMenuItem";
            this.noFullScreenToolStripMenuItem.Size = new System.Drawing.Size(217, 22);
            this.noFullScreenToolStripMenuItem.Text = "No Full Screen";
            this.noFullScreenToolStripMenuItem.Click += new System.EventHandler(this.noFullScreenToolStripMenuItem_Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(214, 6);
            // 
            // cangeFullScreenToolStripMenuItem
            // 
            this.cangeFullScreenToolStripMenuItem.Font = new System.Drawing.Font("Times New Roman", 9.75F, System.Drawing.FontStyle.Bold);
            this.cangeFullScreenToolStripMenuItem.ForeColor = System.Drawing.Color.Blue;
            this.cangeFullScreenToolStripMenuItem.Name = "cangeFullScreenToolStripMenuItem";
            this.cangeFullScreenToolStripMenuItem.Size = new System.Drawing.Size(217, 22);
            this.cangeFullScreenToolStripMenuItem.Text = "Cange Full Screen   Space";
            this.cangeFullScreenToolStripMenuItem.Click += new System.EventHandler(this.cangeFullScreenToolStripMenuItem_Click);
            // 
            // toolStripMenuItem5
            // 
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            this.toolStripMenuItem5.Size = new System.Drawing.Size(214, 6);
            // 
            // exitToolStripMenuItem1
            // 
            this.exitToolStripMenuItem1.Font = new System.Drawing.Font("Times New Roman", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.exitToolStripMenuItem1.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.exitToolStripMenuItem1.Name = "exitToolStripMenuItem1";
            this.exitToolStripMenuItem1.Size = new System.Drawing.Size(217, 22);
            this.exitToolStripMenuItem1.Text = "Exit";
            this.exitToolStripMenuItem1.Click += new System.EventHandler(this.exitToolStripMenuItem1_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "sml1_01.bmp");
            this.imageList1.Images.SetKeyName(1, "sml1_02.bmp");
            this.imageList1.Images.SetKeyName(2, "margo01.bmp");
            this.imageList1.Images.SetKeyName(3, "margo02.bmp");
            this.imageList1.Images.SetKeyName(4, "baba01.bmp");
            this.imageList1.Images.SetKeyName(5, "baba02.bmp");
            this.imageList1.Images.SetKeyName(6, "vacula01.bmp");
            this.imageList1.Images.SetKeyName(7, "vacula02.bmp");
            this.imageList1.Images.SetKeyName(8, "dinozavr01.bmp");
            this.imageList1.Images.SetKeyName(9, "dinozavr02.bmp");
            this.imageList1.Images.SetKeyName(10, "Vii2_01.bmp");
            this.imageList1.Images.SetKeyName(11, "Vii2_02.bmp");
            // 
            // imageList2
            // 
            this.imageList2.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList2.ImageStream")));
            this.imageList2.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList2.Images.SetKeyName(0, "fl3.bmp");
            this.imageList2.Images.SetKeyName(1, "fl4.bmp");
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1005, 501);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.menuStrip1);
            this.DoubleBuffered = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "Form1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Relaxation";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form1_FormClosed);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.SizeChanged += new System.EventHandler(this.Form1_SizeChanged);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Form1_KeyUp);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        public System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        public System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.ToolStripMenuItem viewToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem backGrColorToolStripMenuItem;
        private System.Windows.Forms.ColorDialog colorDialog1;
        private System.Windows.Forms.ToolStripMenuItem speedToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem Bigger;
        private System.Windows.Forms.ToolStripMenuItem Smaller;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem HideMenu;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem showMenuToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem fullScreenToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem noFullScreenToolStripMenuItem;
        private System.Windows.Forms.ToolStripTextBox tb1;
        private System.Windows.Forms.ToolStripTextBox tb2;
        private System.Windows.Forms.ToolStripTextBox tb3;
        private System.Windows.Forms.ToolStripComboBox cb1;
        private System.Windows.Forms.ToolStripTextBox toolStripTextBox1;
        public System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.ToolStripMenuItem nextFigureToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem4;
        private System.Windows.Forms.ToolStripMenuItem backFigureToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem cangeFullScreenToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem5;
        public System.Windows.Forms.ImageList imageList2;
        private System.Windows.Forms.ToolStripMenuItem imagToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem LImage;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.ToolStripMenuItem delFilesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem chFL;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem6;
    }
}
