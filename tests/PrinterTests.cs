using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;

namespace CaiNiaoPrintEx.Tests
{
	public class PrinterTests
	{
		private static readonly PrinterIdentityParameter Identity = new PrinterIdentityParameter { AppKey = "app-key", Seller_ID = "seller" };

		/// <summary>
		/// Every value carries the index, so a job's text shows which contents it holds; for
		/// example, Content(20) gives WB20, 备注20 and BC20.
		/// </summary>
		private static PrintContent Content(int index)
		{
			return new PrintContent
			{
				WaybillCode = "WB" + index,
				ConsigneeName = "收件人" + index,
				PrintSeviceContentList = new List<PrintSeviceContent>
				{
					new PrintSeviceContent { Key = EPrintSeviceContent.代收金额, Value = "12.5" },
					new PrintSeviceContent { Key = EPrintSeviceContent.月结账号, Value = "0101" }
				},
				SellerDefinitonContents = new List<SellerDefinitonParameter>
				{
					new SellerDefinitonParameter { Top = "1", Left = "2", Width = "30", Height = "4", Value = "备注" + index },
					new SellerDefinitonParameter { PrintType = EPrintType.BarCode, Top = "5", Left = "6", Width = "70", Height = "8", Value = "BC" + index }
				}
			};
		}

		// The stand-in's printout of each PRINT or PREVIEW call, split into its jobs.
		private static List<string> Jobs(Action action)
		{
			TextWriter console = Console.Out;
			var output = new StringWriter();
			Console.SetOut(output);
			try
			{
				action();
			}
			finally
			{
				// Restored in finally, so a throwing action does not leave output captured.
				Console.SetOut(console);
			}
			// The zero-width lookahead splits before each heading line and keeps it; the empty
			// piece before the first heading is dropped, e.g. "PRINT a…PRINT b…" gives two jobs.
			return Regex.Split(output.ToString(), @"^(?=PRINT |PREVIEW )", RegexOptions.Multiline).Where(job => job.Length > 0).ToList();
		}

		private static int Pages(string job)
		{
			return Regex.Matches(job, @"^  page \d+", RegexOptions.Multiline).Count;
		}

		[Fact]
		public void IdentityIsSetOrRefused()
		{
			new Printer(Identity, null);
			// An empty AppKey makes the identity check fail, and the constructor turns that into
			// an Exception with this message; a null identity throws ArgumentNullException
			// instead.
			var refused = Assert.Throws<Exception>(() => new Printer(new PrinterIdentityParameter { AppKey = "", Seller_ID = "seller" }, null));
			Assert.Contains("设置菜鸟打印组件的身份信息失败", refused.Message);
			Assert.Throws<ArgumentNullException>(() => new Printer(null, null));
		}

		[Fact]
		public void PrintSendsJobsOfTwentyPages()
		{
			var printer = new Printer(Identity, new PrinterLicenseParameter { CompanyName = "某公司", License = "x" });
			// Twenty-one contents give jobs of 20 and 1 pages: indexes 0 to 19 go in the first
			// job, so WB19 ends it and WB20 alone fills the second.
			printer.AddPrintContent(Enumerable.Range(0, 21).Select(Content).ToList());

			var jobs = Jobs(printer.Print);

			Assert.Equal(2, jobs.Count);
			// Every job header shows the default layout, the name returned for printer index "-1",
			// one copy and the company passed as licence.
			Assert.All(jobs, job => Assert.StartsWith("PRINT \"菜鸟电子面单打印\" top=0mm left=0mm width=100mm height=180mm printer=\"AxCaiNiaoPrintX stand-in printer\" copies=1 licence=refused (某公司)", job));
			Assert.Equal(20, Pages(jobs[0]));
			Assert.Equal(1, Pages(jobs[1]));
			Assert.Contains("SET_PRINT_CONTENT(ali_waybill_waybill_code, WB19)", jobs[0]);
			Assert.Contains("SET_PRINT_CONTENT(ali_waybill_waybill_code, WB20)", jobs[1]);
			Assert.Contains("SET_PRINT_CONTENT(ali_waybill_consignee_name, 收件人20)", jobs[1]);
			// Services are joined as key=value pairs separated by ';' in list order, each enum key
			// mapped to its field name.
			Assert.Contains("SET_PRINT_CONTENT(ali_waybill_service, ali_waybill_serv_cod_amount=12.5;ali_waybill_ext_custom_code=0101)", jobs[1]);
			Assert.Contains("ADD_PRINT_TEXT(1, 2, 30, 4, 备注20)", jobs[1]);
			// A barcode item is printed with type 128A.
			Assert.Contains("ADD_PRINT_BARCODE(5, 6, 70, 8, 128A, BC20)", jobs[1]);
			Assert.Contains("ADD_PRINT_DATA(ProgramData, " + new PrinterInitParameter().SellerDefinitonConfig + ")", jobs[1]);
			// Once all contents have been sent, another Print throws.
			Assert.Throws<Exception>(() => printer.Print());
		}

		[Fact]
		public void PreviewShowsAllContentsInOneJob()
		{
			var printer = new Printer(Identity, null);
			// With no contents added, Preview throws.
			Assert.Throws<Exception>(() => printer.Preview());
			printer.AddPrintContent(Content(1));
			printer.AddPrintContent(Content(2));

			var jobs = Jobs(printer.Preview);

			// Preview puts every content into a single job, one page each; with a null licence no
			// company is shown.
			Assert.Single(jobs);
			Assert.StartsWith("PREVIEW ", jobs[0]);
			Assert.Contains("licence=none", jobs[0]);
			Assert.Equal(2, Pages(jobs[0]));
			Assert.Contains("SET_PRINT_CONTENT(ali_waybill_waybill_code, WB2)", jobs[0]);
		}

		[Fact]
		public void InitParameterTakesItsDefaultsFromTheIni()
		{
			// Values written to this ini file before construction become the new object's
			// defaults.
			string ini = Path.Combine(Tool.GetBaseDirectory(), "CaiNiaoPrintEx.ini");
			try
			{
				Tool.WriteIni("CaiNiaoPrintEx", "CaiNiaoPrintEx", "Top", "3.5");
				Tool.WriteIni("CaiNiaoPrintEx", "CaiNiaoPrintEx", "Width", "76");
				Tool.WriteIni("CaiNiaoPrintEx", "CaiNiaoPrintEx", "Copies", "2");
				Tool.WriteIni("CaiNiaoPrintEx", "CaiNiaoPrintEx", "IsPrintLogo", "0");
				Tool.WriteIni("CaiNiaoPrintEx", "CaiNiaoPrintEx", "SellerDefinitonKey", "MyKey");
				var fromIni = new PrinterInitParameter();
				Assert.Equal(3.5m, fromIni.Top);
				Assert.Equal(76m, fromIni.Width);
				// Height was not written, so it keeps its default of 180.
				Assert.Equal(180m, fromIni.Height);
				Assert.Equal(2, fromIni.Copies);
				// The value "0" reads as false.
				Assert.False(fromIni.IsPrintLogo);
				Assert.Equal("MyKey", fromIni.SellerDefinitonKey);
				File.Delete(ini);

				// With the file deleted, construction goes back to the built-in defaults.
				var defaults = new PrinterInitParameter();
				Assert.Equal(0m, defaults.Top);
				Assert.Equal(100m, defaults.Width);
				Assert.Equal(1, defaults.Copies);
				Assert.True(defaults.IsPrintLogo);
				Assert.Equal("DefaultConfig", defaults.SellerDefinitonKey);
				Assert.NotEmpty(defaults.SellerDefinitonConfig);
			}
			finally
			{
				// Deleting again in finally keeps these values from other cases, such as the
				// header defaults that PrintSendsJobsOfTwentyPages checks.
				File.Delete(ini);
			}
		}

		[Fact]
		public void ContentGuardsRefuseNullListsAndNoCopies()
		{
			var content = new PrintContent();
			// These setters reject null, and Copies rejects 0; the default InitParameter is
			// non-null, so the last line reaches the Copies setter.
			Assert.Throws<ArgumentNullException>(() => content.PrintSeviceContentList = null);
			Assert.Throws<ArgumentNullException>(() => content.InitParameter = null);
			Assert.Throws<ArgumentOutOfRangeException>(() => content.InitParameter.Copies = 0);
		}

		[Fact]
		public void CaiNiaoPrinterShowsItsPrinterOnAForm()
		{
			using (var form = new Form())
			{
				var control = new CaiNiaoPrinter();
				form.Controls.Add(control);
				// Once the form is shown, the inner printer control has a handle and has
				// CaiNiaoPrinter as its parent.
				form.Show();
				Assert.True(control.Printer.IsHandleCreated);
				Assert.Same(control, control.Printer.Parent);
			}
		}
	}
}
