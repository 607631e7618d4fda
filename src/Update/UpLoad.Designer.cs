using System;

namespace Update
{
    partial class UpLoad
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.rtxtText = new System.Windows.Forms.RichTextBox();
            this.button1 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // rtxtText
            // 
            this.rtxtText.Location = new System.Drawing.Point(0, 2);
            this.rtxtText.Margin = new System.Windows.Forms.Padding(4);
            this.rtxtText.Name = "rtxtText";
            this.rtxtText.ReadOnly = true;
            this.rtxtText.Size = new System.Drawing.Size(796, 383);
            this.rtxtText.TabIndex = 2;
            this.rtxtText.Text = "";
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(346, 392);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(127, 46);
            this.button1.TabIndex = 3;
            this.button1.Text = "开始更新";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // UpLoad
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(795, 460);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.rtxtText);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "UpLoad";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "下载更新";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.UpLoad_FormClosed);
            this.Load += new System.EventHandler(this.UpLoad_Load);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.RichTextBox rtxtText;
        private System.Windows.Forms.Button button1;
    }
}
