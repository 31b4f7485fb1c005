/*
 * Prints waybills through the hosted ActiveX print control. The constructor sets the identity and
 * keeps the license, and AddPrintContent queues PrintContent items. Print sends the queue in jobs
 * of at most twenty and then clears it; Preview shows all queued items in one job and keeps them.
 * For each job, SetPrintContent applies the license first. Then, for each item, it initialises the
 * page, with the first item starting the job and later ones adding a page, and writes the item's
 * fields, service list, seller-defined value and extra items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CaiNiaoPrintEx
{
	public class Printer
	{
		/// <summary>
		/// May be null, in which case no license is set before a job.
		/// </summary>
		private PrinterLicenseParameter _printerLicenseParameter;
		/// <summary>
		/// A CaiNiaoPrinter control is created only to take the ActiveX control it hosts. This
		/// single instance is used for every call.
		/// </summary>
		private AxCaiNiaoPrint.AxCaiNiaoPrintX _printer = new CaiNiaoPrinter().Printer;
		/// <summary>
		/// Filled by AddPrintContent and emptied only when Print finishes every batch.
		/// </summary>
		private List<PrintContent> _printContentList = new List<PrintContent>();

		/// <summary>
		/// Throws if the identity is null or the control rejects it, so a constructed Printer
		/// always has its identity set.
		/// </summary>
		public Printer(PrinterIdentityParameter printerIdentityParameter, PrinterLicenseParameter printerLicenseParameter)
		{
			_printerLicenseParameter = printerLicenseParameter;
			SetPrintIdentity(printerIdentityParameter);
		}

		private void SetPrintIdentity(PrinterIdentityParameter printerIdentityParameter)
		{
			if (printerIdentityParameter == null)
			{
				throw new ArgumentNullException("printerIdentityParameter", "菜鸟打印组件的认证参数不能为空");
			}

			// With AppKey k and Seller_ID s, this gives "AppKey=k&Seller_ID=s".
			string paramStr = Tool.ConcatKeyAndValue("AppKey", printerIdentityParameter.AppKey, "Seller_ID", printerIdentityParameter.Seller_ID);
			object retObj = _printer.SET_PRINT_IDENTITY(paramStr);
			// The control's return value is converted to bool; false means the identity was
			// refused.
			if (!Convert.ToBoolean(retObj))
			{
				throw new Exception(string.Format("设置菜鸟打印组件的身份信息失败，参数：{0}", paramStr));
			}
		}
		/// <summary>
		/// 添加打印内容
		/// </summary>
		/// <param name="printContent"></param>
		public void AddPrintContent(PrintContent printContent)
		{
			if (printContent == null)
			{
				throw new ArgumentNullException("printContent");
			}

			_printContentList.Add(printContent);
		}
		/// <summary>
		/// 添加打印内容
		/// </summary>
		/// <param name="printContentList"></param>
		public void AddPrintContent(List<PrintContent> printContentList)
		{
			if (printContentList == null)
			{
				throw new ArgumentNullException("printContentList");
			}
			// The items are added to the queue as they are now; later additions to the passed list
			// do not reach the queue.
			_printContentList.AddRange(printContentList);
		}
		/// <summary>
		/// 打印
		/// </summary>
		public void Print()
		{
			if (_printContentList.Count == 0)
			{
				throw new Exception("未添加任何打印数据");
			}
			List<PrintContent> tempList = new List<PrintContent>();
			for (int i = 0; i < _printContentList.Count; i++)
			{
				tempList.Add(_printContentList[i]);

				// A batch is printed after every twentieth item and after the last one. With 45
				// items, i = 19, 39 and 44 close batches of 20, 20 and 5.
				if (i == _printContentList.Count - 1 || (i + 1) % 20 == 0)
				{
					SetPrintContent(tempList);
					// The items have already been written to the control, so the list can be
					// reused for the next batch.
					tempList.Clear();
					_printer.PRINT();
				}
			}
			// Reached only if every batch printed. If a call throws, the whole queue stays queued,
			// including items already printed.
			_printContentList.Clear();
		}
		/// <summary>
		/// 打印预览
		/// </summary>
		public void Preview()
		{
			if (_printContentList.Count == 0)
			{
				throw new Exception("未添加任何预览数据");
			}
			// Previews every queued item as one job, whatever the count, and leaves the queue
			// intact, so Print can follow.
			SetPrintContent(_printContentList);
			_printer.PREVIEW();
		}

		/// <summary>
		/// Loads one job into the control in a fixed order: the license first, then each item's
		/// page setup followed by its content.
		/// </summary>
		private void SetPrintContent(List<PrintContent> printContentList)
		{
			if (_printerLicenseParameter != null)
			{
				SetPrintLicense(_printerLicenseParameter);
			}
			for (int i = 0; i < printContentList.Count; i++)
			{
				// Only the first item starts the job with PRINT_INITA, and each later item adds a
				// page. Each item still applies its own mode, printer, copies and logo settings.
				SetPrintInit(printContentList[i].InitParameter, i > 0);
				SetPrintContent(printContentList[i]);
			}
		}

		private void SetPrintLicense(PrinterLicenseParameter printerLicenseParameter)
		{
			if (printerLicenseParameter == null)
			{
				return;
			}
			_printer.SET_LICENSES(printerLicenseParameter.CompanyName, printerLicenseParameter.License, printerLicenseParameter.LicenseA, printerLicenseParameter.LicenseB);
		}

		private void SetPrintInit(PrinterInitParameter printerInitParameter, bool initNewPage)
		{
			if (!initNewPage)
			{
				// Sizes are sent as text with a mm suffix. The defaults Top 0, Width 100 and
				// Height 180 become "0mm", "100mm" and "180mm".
				_printer.PRINT_INITA(printerInitParameter.Top + "mm", printerInitParameter.Left + "mm", printerInitParameter.Width + "mm", printerInitParameter.Height + "mm", printerInitParameter.TaskName);
			}
			else
			{
				_printer.NewPageA();
			}

			// Gives "CP_CODE=x&CONFIG=y". A null CP_CODE or CONFIG leaves an empty value after its
			// equals sign.
			string strSET_PRINT_MODE = Tool.ConcatKeyAndValue("CP_CODE", printerInitParameter.CP_CODE, "CONFIG", printerInitParameter.CONFIG);
			_printer.SET_PRINT_MODE("CAINIAOPRINT_MODE", strSET_PRINT_MODE);

			if (!string.IsNullOrEmpty(printerInitParameter.SellerDefinitonConfig))
			{
				_printer.ADD_PRINT_DATA("ProgramData", printerInitParameter.SellerDefinitonConfig);
			}

			// A named printer is used when one is given. Otherwise the value the control returns
			// for "-1" is passed as the printer index.
			if (!string.IsNullOrEmpty(printerInitParameter.PrinterName))
			{
				_printer.SET_PRINTER_INDEX(printerInitParameter.PrinterName);
			}
			else
			{
				object index = _printer.GET_PRINTER_NAME("-1");
				_printer.SET_PRINTER_INDEX(index);
			}

			_printer.SET_PRINT_COPIES(printerInitParameter.Copies);

			// IsPrintLogo true sends "0" and false sends "1", for both the upper and the lower
			// logo item.
			_printer.SET_PRINT_STYLEA("ali_waybill_cp_logo_up", "PreviewOnly", printerInitParameter.IsPrintLogo ? "0" : "1");
			_printer.SET_PRINT_STYLEA("ali_waybill_cp_logo_down", "PreviewOnly", printerInitParameter.IsPrintLogo ? "0" : "1");
		}

		private void SetPrintContent(PrintContent printContent)
		{
			//菜鸟设置的属性
			_printer.SET_PRINT_CONTENT("ali_waybill_product_type", printContent.ProductType);
			_printer.SET_PRINT_CONTENT("ali_waybill_short_address", printContent.ShortAddress);
			_printer.SET_PRINT_CONTENT("ali_waybill_package_center_name", printContent.PackageCenterName);
			_printer.SET_PRINT_CONTENT("ali_waybill_package_center_code", printContent.PackageCenterCode);

			_printer.SET_PRINT_CONTENT("ali_waybill_send_name", printContent.SendName);
			_printer.SET_PRINT_CONTENT("ali_waybill_send_phone", printContent.SendPhone);
			_printer.SET_PRINT_CONTENT("ali_waybill_shipping_address", printContent.ShippingAddress);

			_printer.SET_PRINT_CONTENT("ali_waybill_consignee_name", printContent.ConsigneeName);
			_printer.SET_PRINT_CONTENT("ali_waybill_consignee_phone", printContent.ConsigneePhone);
			_printer.SET_PRINT_CONTENT("ali_waybill_consignee_address", printContent.ConsigneeAddress);

			_printer.SET_PRINT_CONTENT("ali_waybill_waybill_code", printContent.WaybillCode);

			_printer.SET_PRINT_CONTENT("ali_waybill_shipping_branch_name", printContent.ShippingBranchName);
			_printer.SET_PRINT_CONTENT("ali_waybill_shipping_branch_code", printContent.ShippingBranchCode);

			_printer.SET_PRINT_CONTENT("ali_waybill_ext_send_date", printContent.ExtSendDate);
			_printer.SET_PRINT_CONTENT("ali_waybill_ext_sf_biz_type", printContent.ExtSfBizType);
			_printer.SET_PRINT_CONTENT("ali_waybill_shipping_address_city", printContent.ShippingAddressCity);

			// Service pairs are joined as name=value, separated by semicolons, for example
			// "ali_waybill_serv_insure_amount=100;ali_waybill_serv_cod_amount=20". The field is
			// skipped when the list is empty.
			if (printContent.PrintSeviceContentList.Count > 0)
			{
				StringBuilder strSET_PRINT_CONTENT = new StringBuilder();
				foreach (var item in printContent.PrintSeviceContentList)
				{
					var className = GetPrintContentClassName(item.Key);
					if (strSET_PRINT_CONTENT.Length > 0)
					{
						strSET_PRINT_CONTENT.Append(";");
					}
					strSET_PRINT_CONTENT.Append(className + "=" + item.Value);
				}
				_printer.SET_PRINT_CONTENT("ali_waybill_service", strSET_PRINT_CONTENT.ToString());
			}

			// The key comes from the item's InitParameter: DefaultConfig, unless the ini file sets
			// another.
			if (!string.IsNullOrEmpty(printContent.SellerDefinitonContent) && !string.IsNullOrEmpty(printContent.InitParameter.SellerDefinitonKey))
			{
				_printer.SET_PRINT_CONTENT(printContent.InitParameter.SellerDefinitonKey, printContent.SellerDefinitonContent);
			}

			SetSellerDefinitionPrintContent(printContent.SellerDefinitonContents);
		}

		private void SetSellerDefinitionPrintContent(List<SellerDefinitonParameter> sellerDefinitonContents)
		{
			if (sellerDefinitonContents == null || sellerDefinitonContents.Count == 0)
			{
				return;
			}
			foreach (var item in sellerDefinitonContents)
			{
				switch (item.PrintType)
				{
					case EPrintType.Text:
						_printer.ADD_PRINT_TEXT(item.Top, item.Left, item.Width, item.Height, item.Value);
						break;
					case EPrintType.BarCode:
						// When CodeType is null, a barcode defaults to 128A and a QR code to
						// QRCode. A set CodeType is used for either.
						_printer.ADD_PRINT_BARCODE(item.Top, item.Left, item.Width, item.Height, item.CodeType ?? "128A", item.Value);
						break;
					case EPrintType.QRCode:
						_printer.ADD_PRINT_BARCODE(item.Top, item.Left, item.Width, item.Height, item.CodeType ?? "QRCode", item.Value);
						break;
					case EPrintType.Image:
						// The stretch style is set before the image is added.
						_printer.SET_PRINT_STYLE("Stretch", 2);
						_printer.ADD_PRINT_IMAGE(item.Top, item.Left, item.Width, item.Height, item.Value);
						break;
					// Reached only for a PrintType value outside the four named members.
					default:
						throw new ArgumentOutOfRangeException("item.PrintType", string.Format("不能识别打印类型：{0}", item.PrintType.ToString()));
				}
			}
		}

		/// <summary>
		/// Maps each of the seventeen service members to a control field name. 发件日期 and 业务类型 share
		/// their field names with ExtSendDate and ExtSfBizType, which SetPrintContent also writes.
		/// </summary>
		private string GetPrintContentClassName(EPrintSeviceContent printSeviceContent)
		{
			string result = string.Empty;
			switch (printSeviceContent)
			{
				case EPrintSeviceContent.保价费用:
					result = "ali_waybill_serv_insure_fee";
					break;
				case EPrintSeviceContent.保价金额:
					result = "ali_waybill_serv_insure_amount";
					break;
				case EPrintSeviceContent.代收金额:
					result = "ali_waybill_serv_cod_amount";
					break;
				case EPrintSeviceContent.到付金额:
					result = "ali_waybill_serv_dest_amount";
					break;
				case EPrintSeviceContent.第三方地区:
					result = "ali_waybill_ext_sf_third_area";
					break;
				case EPrintSeviceContent.发件日期:
					result = "ali_waybill_ext_send_date";
					break;
				case EPrintSeviceContent.返款周期:
					result = "ali_waybill_serv_cod_arrival_days";
					break;
				case EPrintSeviceContent.付款方式:
					result = "ali_waybill_ext_payment_type";
					break;
				case EPrintSeviceContent.计费重量:
					result = "ali_waybill_ext_weight";
					break;
				case EPrintSeviceContent.配送环境:
					result = "ali_waybill_serv_delivery_enc";
					break;
				case EPrintSeviceContent.签单返回:
					result = "ali_waybill_serv_receipt_return_type";
					break;
				case EPrintSeviceContent.送货进仓:
					result = "ali_waybill_serv_door_delivery";
					break;
				case EPrintSeviceContent.投递费用:
					result = "ali_waybill_ext_delivery_fee";
					break;
				case EPrintSeviceContent.限时达:
					result = "ali_waybill_serv_delivery_time_limit";
					break;
				case EPrintSeviceContent.业务类型:
					result = "ali_waybill_ext_sf_biz_type";
					break;
				case EPrintSeviceContent.夜间服务:
					result = "ali_waybill_serv_night_delivery";
					break;
				case EPrintSeviceContent.月结账号:
					result = "ali_waybill_ext_custom_code";
					break;
			}
			// An empty result means no case matched, which happens only for a value cast from an
			// integer outside the enum.
			if (result.Length == 0)
			{
				throw new ArgumentOutOfRangeException("printSeviceContent", string.Format("枚举EPrintSeviceContent不包含{0}的定义", printSeviceContent.ToString()));
			}
			return result;
		}
	}
}
