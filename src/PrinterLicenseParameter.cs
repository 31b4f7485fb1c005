/*
 * Four license values, passed in this order to the control's SET_LICENSES before each print or
 * preview job.
 */
namespace CaiNiaoPrintEx
{
	public class PrinterLicenseParameter
	{
		public string CompanyName { get; set; }
		public string License { get; set; }
		public string LicenseA { get; set; }
		public string LicenseB { get; set; }
	}
}
