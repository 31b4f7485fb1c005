/*
 * Pairs a service item with its value. Printer maps each Key to a field name and joins the pairs
 * into one service field.
 */
namespace CaiNiaoPrintEx
{
	public enum EPrintSeviceContent
	{
		保价金额,
		保价费用,
		代收金额,
		到付金额,
		返款周期,
		签单返回,
		送货进仓,
		夜间服务,
		限时达,
		配送环境,
		计费重量,
		投递费用,
		业务类型,
		第三方地区,
		发件日期,
		付款方式,
		月结账号
	}

	public class PrintSeviceContent
	{
		public EPrintSeviceContent Key { get; set; }

		public string Value { get; set; }
	}
}
