namespace PunchAndWeld
{
    partial class FrmProScreen3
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

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.listView1 = new System.Windows.Forms.ListView();
            this.零件号 = new System.Windows.Forms.ColumnHeader();
            this.状态 = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("微软雅黑", 14F);
            this.label1.Location = new System.Drawing.Point(20, 20);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(160, 30);
            this.label1.Text = "扫描其他件";
            // 
            // textBox1
            // 
            this.textBox1.Font = new System.Drawing.Font("微软雅黑", 14F);
            this.textBox1.Location = new System.Drawing.Point(180, 18);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(380, 32);
            this.textBox1.TabIndex = 0;
            this.textBox1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox1_KeyDown);
            // 
            // listView1
            // 
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.零件号,
            this.状态});
            this.listView1.Font = new System.Drawing.Font("微软雅黑", 12F);
            this.listView1.GridLines = true;
            this.listView1.Location = new System.Drawing.Point(20, 65);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(540, 220);
            this.listView1.View = System.Windows.Forms.View.Details;
            // 
            // 零件号
            // 
            this.零件号.Text = "零件号";
            this.零件号.Width = 380;
            // 
            // 状态
            // 
            this.状态.Text = "状态";
            this.状态.Width = 140;
            // 
            // FrmProScreen3
            // 
            this.ClientSize = new System.Drawing.Size(580, 300);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.listView1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "FrmProScreen3";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "其他件";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.ColumnHeader 零件号;
        private System.Windows.Forms.ColumnHeader 状态;
    }
}
