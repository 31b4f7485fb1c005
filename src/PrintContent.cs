/*
 * Holds the data for one waybill. Printer.SetPrintContent writes each string property to the print
 * control under a fixed field name and joins PrintSeviceContentList into one service field. It
 * uses InitParameter to set up the page this content is printed on.
 */
using System;
using System.Collections.Generic;

namespace CaiNiaoPrintEx
{
  public class PrintContent
  {
    public string ProductType { get; set; }

    public string ShortAddress { get; set; }

    public string PackageCenterName { get; set; }

    public string PackageCenterCode { get; set; }

    public string SendName { get; set; }

    public string SendPhone { get; set; }

    public string ShippingAddress { get; set; }

    public string ConsigneeName { get; set; }

    public string ConsigneePhone { get; set; }

    public string ConsigneeAddress { get; set; }

    public string WaybillCode { get; set; }

    public string ShippingBranchName { get; set; }

    public string ShippingBranchCode { get; set; }

    public string ExtSendDate { get; set; }

    public string ExtSfBizType { get; set; }

    public string ShippingAddressCity { get; set; }

    /// <summary>
    /// Starts empty, and the setter rejects null, so Printer can read Count without a null check.
    /// </summary>
    private List<PrintSeviceContent> _printSeviceContentList = new List<PrintSeviceContent>();
    public List<PrintSeviceContent> PrintSeviceContentList
    {
      get { return _printSeviceContentList; }
      set 
      {
        if (value == null)
        {
          throw new ArgumentNullException("value", "PrintSeviceContentList不能设置为null");
        }
        _printSeviceContentList = value; 
      }
    }

    /// <summary>
    /// Each PrintContent gets its own PrinterInitParameter, whose constructor reads the ini file.
    /// So every item can carry its own page size, printer and copies.
    /// </summary>
    private PrinterInitParameter _initParameter = new PrinterInitParameter();
    public PrinterInitParameter InitParameter
    {
      get { return _initParameter; }
      set 
      {
        if (value == null)
        {
          throw new ArgumentNullException("value", "InitParameter不能设置为null");
        }
        _initParameter = value; 
      }
    }

    /// <summary>
    /// Printed under InitParameter.SellerDefinitonKey, and only when both this value and that key
    /// are non-empty.
    /// </summary>
    public string SellerDefinitonContent { get; set; }

    /// <summary>
    /// May stay null. Printer skips it when it is null or empty, and otherwise adds one text,
    /// barcode or image item per entry.
    /// </summary>
    public List<SellerDefinitonParameter> SellerDefinitonContents { get; set; }
  }
}
