/*
 * Page and printer settings for one waybill. The constructor overrides the built-in defaults with
 * entries from CaiNiaoPrintEx.ini, section CaiNiaoPrintEx, in the application base directory. A
 * default is kept wherever an entry is missing or cannot be parsed, and callers can change any
 * property afterwards. Field initializers run before the constructor body, so the defaults passed
 * in are 100, 180, 1, true and the initial strings.
 */
using System;

namespace CaiNiaoPrintEx
{
  public class PrinterInitParameter
  {
    public PrinterInitParameter()
    {
      // The ini file is read once per key on every construction.
      Top = GetIniDecimalValue("Top", decimal.Zero);
      Left = GetIniDecimalValue("Left", decimal.Zero);

      _width = GetIniDecimalValue("Width", _width);
      _height = GetIniDecimalValue("Height", _height);
      _copies = GetIniIntValue("Copies", _copies);

      _isPrintLogo = GetIniBoolValue("IsPrintLogo", _isPrintLogo);

      _sellerDefinitonKey = GetIniStringValue("SellerDefinitonKey", _sellerDefinitonKey);
      _sellerDefinitonConfig = GetIniStringValue("SellerDefinitonConfig", _sellerDefinitonConfig);
    }

    /// <summary>
    /// Accepts true or false in any letter case, then 1 or 0; anything else, including a missing
    /// key, yields the default. Example: "1" fails bool.TryParse and becomes true.
    /// </summary>
    private bool GetIniBoolValue(string key, bool defaultValue)
    {
      bool result;
      string value = Tool.ReadIni("CaiNiaoPrintEx", "CaiNiaoPrintEx", key);
      if (string.IsNullOrEmpty(value) || !bool.TryParse(value, out result))
      {
        if (value == "1")
        {
          result = true;
        }
        else if (value == "0")
        {
          result = false;
        }
        else
        {
          result = defaultValue;
        }
      }
      return result;
    }

    private decimal GetIniDecimalValue(string key, decimal defaultValue)
    {
      decimal result;
      string value = Tool.ReadIni("CaiNiaoPrintEx", "CaiNiaoPrintEx", key);
      // Parsing uses the current culture, so the decimal separator in the ini file must match it.
      if (string.IsNullOrEmpty(value) || !decimal.TryParse(value, out result))
      {
        result = defaultValue;
      }
      return result;
    }

    private int GetIniIntValue(string key, int defaultValue)
    {
      int result;
      string value = Tool.ReadIni("CaiNiaoPrintEx", "CaiNiaoPrintEx", key);
      if (string.IsNullOrEmpty(value) || !int.TryParse(value, out result))
      {
        result = defaultValue;
      }
      return result;
    }

    private string GetIniStringValue(string key, string defaultValue)
    {
      string value = Tool.ReadIni("CaiNiaoPrintEx", "CaiNiaoPrintEx", key);
      // An empty entry cannot clear a value; it falls back to the default.
      return string.IsNullOrEmpty(value) ? defaultValue : value;
    }

    /// <summary>
    /// 模板类型
    /// </summary>
    public string CP_CODE { get; set; }

    /// <summary>
    /// 指定模板样式的自定义参数字符串
    /// </summary>
    public string CONFIG { get; set; }

    /// <summary>
    ///打印纸上的次序,单位为mm
    /// </summary>
    public decimal Top { get; set; }

    ///打印纸左边的次序,单位为mm
    public decimal Left { get; set; }

    /// <summary>
    /// Default width is 100 mm unless the ini file sets Width.
    /// </summary>
    private decimal _width = 100;
    ///宽度,单位是mm;
    public decimal Width
    {
      get { return _width; }
      set { _width = value; }
    }
    private decimal _height = 180;
    ///高度,单位是mm;
    public decimal Height
    {
      get { return _height; }
      set { _height = value; }
    }
    private string _taskName = "菜鸟电子面单打印";
    /// 打印内容的描述
    public string TaskName
    {
      get { return _taskName; }
      set { _taskName = value; }
    }
    /// <summary>
    /// When this is null or empty, Printer asks the control for a printer index instead.
    /// </summary>
    public string PrinterName { get; set; }

    private int _copies = 1;
    /// <summary>
    /// 打印份数
    /// </summary>
    public int Copies
    {
      get { return _copies; }
      set
      {
        // Rejects zero and negative counts.
        if (value <= 0)
        {
          throw new ArgumentOutOfRangeException("value", "打印份数必须大于等于1");
        }
        _copies = value;
      }
    }

    private bool _isPrintLogo = true;
    public bool IsPrintLogo
    {
      get { return _isPrintLogo; }
      set { _isPrintLogo = value; }
    }

    /// <summary>
    /// Control field name that receives PrintContent.SellerDefinitonContent.
    /// </summary>
    private string _sellerDefinitonKey = "DefaultConfig";
    /// <summary>
    /// 卖家自定义数据Key，由菜鸟设定
    /// </summary>
    public string SellerDefinitonKey
    {
      get { return _sellerDefinitonKey; }
      set { _sellerDefinitonKey = value; }
    }

    /// <summary>
    /// Passed unchanged to the control as ProgramData before each item, when non-empty. An ini
    /// SellerDefinitonConfig entry replaces it.
    /// </summary>
    private string _sellerDefinitonConfig = "@w0Luru1dt1vovf0ncLzatfvfptencG0kw1astLrpuf0ncKLuru1qyw5LBfaqveW9mb0ksvrftte9nty0dqOncLTquK5mruzuxq0ksvrftvaHBMvSufautd0WdqPjvevnmt00dqOncLTquK5xsurusf0ncKLuru1qyw5LBfaqveW9mb0ksvrftte9mZC4dqOncLTquK5iruLhsfrDdqPjvevnugfUzwXqufrmptm3ob0ksvrftte9nZyncG0kw1astKzptLrdt0XpuL0ncKLuru0Xps0XnJC3nZiWob0kdqPBq0Xau1njtKrfwf0ncKLuru0XptincG0kw0L0zw1oyw1Lxq0ksvrftte9rgvMyxvSDenVBMzPzW0kdqPBve1wrvjtsu9oxq0kve1wrvjtsu9optiWmtuTmdKTmtKTmteTmJuncLTjvevnru5exq0k";
    /// <summary>
    /// 卖家自定义打印数据，由菜鸟设定
    /// </summary>
    public string SellerDefinitonConfig
    {
      get { return _sellerDefinitonConfig; }
      set { _sellerDefinitonConfig = value; }
    }
  }

}
