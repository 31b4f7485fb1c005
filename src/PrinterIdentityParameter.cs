namespace CaiNiaoPrintEx
{
	/// <summary>
	/// Joined as AppKey=...&amp;Seller_ID=... and sent once, when a Printer is constructed.
	/// </summary>
	public class PrinterIdentityParameter
	{
		/// <summary>
		/// 使用菜鸟打印组件的应用唯一身份标示，由菜鸟系统颁发
		/// </summary>
		public string AppKey { get; set; }
		/// <summary>
		/// 淘宝平台唯一标识
		/// </summary>
		public string Seller_ID { get; set; }
	}
}
