// Stand-in for the print component's ActiveX control (AxCaiNiaoPrint.AxCaiNiaoPrintX, the interop of its OCX),
// which can't be had here. It keeps the job that the calls build and writes it to standard output on PRINT and
// PREVIEW instead of printing. It registers no licence.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace AxCaiNiaoPrint
{
	public class AxCaiNiaoPrintX : Control, ISupportInitialize
	{
		private const string StandInPrinterName = "AxCaiNiaoPrintX stand-in printer";

		private string _refusedCompanyName;
		private string _job;
		private object _printerName;
		private int _copies = 1;
		private readonly List<List<string>> _pages = new List<List<string>>();

		public AxHost.State OcxState { get; set; }

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}

		public object SET_PRINT_IDENTITY(string identity)
		{
			bool hasAppKey = false, hasSellerId = false;
			foreach (string pair in identity.Split('&'))
			{
				string[] keyAndValue = pair.Split(new[] { '=' }, 2);
				bool hasValue = keyAndValue.Length == 2 && keyAndValue[1].Length > 0;
				hasAppKey |= keyAndValue[0] == "AppKey" && hasValue;
				hasSellerId |= keyAndValue[0] == "Seller_ID" && hasValue;
			}
			return hasAppKey && hasSellerId;
		}

		public void SET_LICENSES(string companyName, string license, string licenseA, string licenseB)
		{
			_refusedCompanyName = companyName;
		}

		public void PRINT_INITA(string top, string left, string width, string height, string taskName)
		{
			_job = string.Format("\"{0}\" top={1} left={2} width={3} height={4}", taskName, top, left, width, height);
			_pages.Clear();
			NewPageA();
		}

		public void NewPageA()
		{
			_pages.Add(new List<string>());
		}

		public void SET_PRINTER_INDEX(object printerName)
		{
			_printerName = printerName;
		}

		public object GET_PRINTER_NAME(string index)
		{
			return index == "-1" ? StandInPrinterName : "";
		}

		public void SET_PRINT_COPIES(int copies)
		{
			_copies = copies;
		}

		public void SET_PRINT_MODE(string name, string value)
		{
			Put("SET_PRINT_MODE", name, value);
		}

		public void ADD_PRINT_DATA(string name, string value)
		{
			Put("ADD_PRINT_DATA", name, value);
		}

		public void SET_PRINT_STYLEA(string item, string name, string value)
		{
			Put("SET_PRINT_STYLEA", item, name, value);
		}

		public void SET_PRINT_STYLE(string name, int value)
		{
			Put("SET_PRINT_STYLE", name, value);
		}

		public void SET_PRINT_CONTENT(string name, string value)
		{
			Put("SET_PRINT_CONTENT", name, value);
		}

		public void ADD_PRINT_TEXT(string top, string left, string width, string height, string text)
		{
			Put("ADD_PRINT_TEXT", top, left, width, height, text);
		}

		public void ADD_PRINT_BARCODE(string top, string left, string width, string height, string codeType, string value)
		{
			Put("ADD_PRINT_BARCODE", top, left, width, height, codeType, value);
		}

		public void ADD_PRINT_IMAGE(string top, string left, string width, string height, string image)
		{
			Put("ADD_PRINT_IMAGE", top, left, width, height, image);
		}

		public bool PRINT()
		{
			return Write("PRINT");
		}

		public bool PREVIEW()
		{
			return Write("PREVIEW");
		}

		private void Put(string call, params object[] values)
		{
			_pages[_pages.Count - 1].Add(call + "(" + string.Join(", ", values) + ")");
		}

		private bool Write(string heading)
		{
			Console.WriteLine("{0} {1} printer=\"{2}\" copies={3} licence={4}", heading, _job, _printerName, _copies,
				_refusedCompanyName == null ? "none" : "refused (" + _refusedCompanyName + ")");
			for (int i = 0; i < _pages.Count; i++)
			{
				Console.WriteLine("  page {0}", i + 1);
				foreach (string line in _pages[i])
				{
					Console.WriteLine("    " + line);
				}
			}
			return true;
		}
	}
}
