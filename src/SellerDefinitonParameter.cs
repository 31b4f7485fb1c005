/*
 * Describes one extra item printed on a waybill. PrintType picks a text, barcode, QR code or image
 * call, and Value is its text, code data or image. The position and size strings go to the control
 * unchanged.
 */
using System;

namespace CaiNiaoPrintEx
{
	public enum EValueType
	{
		TextValue,
		ColumnFormat,
		Image,
		GetData
	}
	public enum EPrintType
	{
		Text,
		BarCode,
		QRCode,
		Image
	}
	public class SellerDefinitonParameter
	{
		private EValueType _valueType = EValueType.TextValue;
		public EValueType ValueType
		{
			get { return _valueType; }
			set { _valueType = value; }
		}
		public string ValueFrom { get; set; }
		public string Value { get; set; }
		/// <summary>
		/// Defaults to Text, so an item with only a position and a Value prints as text.
		/// </summary>
		private EPrintType _printType = EPrintType.Text;
		public EPrintType PrintType
		{
			get { return _printType; }
			set { _printType = value; }
		}
		/// <summary>
		/// Passed to the control as given, with no parsing and no unit added.
		/// </summary>
		public string Top { get; set; }
		public string Left { get; set; }
		public string Width { get; set; }
		public string Height { get; set; }
		/// <summary>
		/// Null selects 128A for BarCode and QRCode for QRCode; Text and Image ignore it.
		/// </summary>
		public string CodeType { get; set; }
	}
}
