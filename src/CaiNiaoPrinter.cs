/*
 * A WinForms user control that hosts the ActiveX print control, docked to fill it, and loads the
 * control's initial state from resources. Printer.cs creates one only to obtain the hosted control
 * through the Printer property.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CaiNiaoPrintEx
{
	public class CaiNiaoPrinter : UserControl
	{
		private AxCaiNiaoPrint.AxCaiNiaoPrintX axCaiNiaoPrintX1;

		/// <summary>
		/// Returns the same hosted instance each time. That instance is created once, in
		/// InitializeComponent.
		/// </summary>
		public AxCaiNiaoPrint.AxCaiNiaoPrintX Printer
		{
			get { return axCaiNiaoPrintX1; }
		}

		/// <summary> 
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public CaiNiaoPrinter()
		{
			InitializeComponent();
		}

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

		#region 组件设计器生成的代码

		/// <summary> 
		/// 设计器支持所需的方法 - 不要修改
		/// 使用代码编辑器修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CaiNiaoPrinter));
            this.axCaiNiaoPrintX1 = new AxCaiNiaoPrint.AxCaiNiaoPrintX();
            ((System.ComponentModel.ISupportInitialize)(this.axCaiNiaoPrintX1)).BeginInit();
            this.SuspendLayout();
            // 
            // axCaiNiaoPrintX1
            // 
            this.axCaiNiaoPrintX1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.axCaiNiaoPrintX1.Enabled = true;
            this.axCaiNiaoPrintX1.Location = new System.Drawing.Point(0, 0);
            this.axCaiNiaoPrintX1.Name = "axCaiNiaoPrintX1";
            this.axCaiNiaoPrintX1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axCaiNiaoPrintX1.OcxState")));
            this.axCaiNiaoPrintX1.Size = new System.Drawing.Size(507, 420);
            this.axCaiNiaoPrintX1.TabIndex = 1;
            // 
            // CaiNiaoPrinter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.axCaiNiaoPrintX1);
            this.Name = "CaiNiaoPrinter";
            this.Size = new System.Drawing.Size(507, 420);
            ((System.ComponentModel.ISupportInitialize)(this.axCaiNiaoPrintX1)).EndInit();
            this.ResumeLayout(false);
        }

		#endregion
	}
}
