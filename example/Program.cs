/*
 * Builds two sample waybills and sends them to Printer for a preview and then a print. It then
 * sends a cloud print task with preview through CaiNiaoPrintCloud and waits up to ten seconds for
 * its callback before closing the connection.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using CaiNiaoPrintEx;

namespace Example
{
	public static class Program
	{
		/// <summary>
		/// The sender fields are fixed, so waybills differ only by code and consignee; the waybill
		/// code is also reused as the value of the barcode item.
		/// </summary>
		private static PrintContent Waybill(string waybillCode, string consigneeName, string consigneeAddress)
		{
			return new PrintContent
			{
				WaybillCode = waybillCode,
				SendName = "王五",
				SendPhone = "13800000000",
				ShippingAddress = "浙江省杭州市余杭区文一西路",
				ConsigneeName = consigneeName,
				ConsigneePhone = "13900000000",
				ConsigneeAddress = consigneeAddress,
				PrintSeviceContentList = new List<PrintSeviceContent>
				{
					new PrintSeviceContent { Key = EPrintSeviceContent.代收金额, Value = "99.00" }
				},
				SellerDefinitonContents = new List<SellerDefinitonParameter>
				{
					new SellerDefinitonParameter { Top = "150mm", Left = "5mm", Width = "90mm", Height = "10mm", Value = "订单备注：易碎品" },
					new SellerDefinitonParameter { PrintType = EPrintType.BarCode, Top = "160mm", Left = "5mm", Width = "60mm", Height = "15mm", Value = waybillCode }
				}
			};
		}

		/// <summary>
		/// COM components and Windows Forms controls need a single-threaded apartment.
		/// </summary>
		[STAThread]
		public static void Main()
		{
			// No licence parameter is passed; PrinterTests shows that an identity with an empty
			// AppKey makes this constructor throw.
			var printer = new Printer(new PrinterIdentityParameter { AppKey = "example-app-key", Seller_ID = "example-seller" }, null);
			printer.AddPrintContent(new List<PrintContent>
			{
				Waybill("3101234567890", "张三", "上海市浦东新区世纪大道1号"),
				Waybill("3101234567891", "李四", "北京市朝阳区建国路2号")
			});
			printer.Preview();
			// Preview comes first: once Print has sent the contents, PrinterTests shows a further
			// Print throws.
			printer.Print();

			// The cloud answer arrives through the callback, which runs later than Print returns,
			// so this event lets Main wait for it.
			var answered = new ManualResetEvent(false);
			var cloud = new CaiNiaoPrintCloud();
			cloud.printSuccessCallback = (status, message, previewAddress) =>
			{
				// The address list can be null, as it is on a failed or unreachable print in the
				// tests.
				Console.WriteLine("云打印回调：status={0} message={1} previewImage={2}", status, message, previewAddress == null ? "" : string.Join(", ", previewAddress));
				answered.Set();
			};
			// Each document's contents name a key of dicParam; the preview test shows
			// ["$waybill1"] coming back with the key replaced by its JSON value.
			var task = new PrintDomain
			{
				cmd = "print",
				requestID = "example-request",
				version = "1.0",
				task = new TaskDomain
				{
					taskID = "example-task",
					preview = true,
					previewType = "image",
					documents = new List<DocumentDomain>
					{
						new DocumentDomain { documentID = "3101234567890", contents = new List<string> { "$waybill1" } },
						new DocumentDomain { documentID = "3101234567891", contents = new List<string> { "$waybill2" } }
					}
				}
			};
			var dicParam = new Dictionary<string, string>
			{
				{ "$waybill1", "{\"data\":{\"waybillCode\":\"3101234567890\",\"recipient\":\"张三\"}}" },
				{ "$waybill2", "{\"data\":{\"waybillCode\":\"3101234567891\",\"recipient\":\"李四\"}}" }
			};
			// An empty string means the task was sent; on failure the callback still fires, with
			// false.
			string error = cloud.Print(task, dicParam);
			if (error.Length > 0)
			{
				Console.WriteLine(error);
			}
			// After 10000 ms without an answer Main goes on and closes anyway.
			answered.WaitOne(10000);
			cloud.Close();
		}
	}
}
