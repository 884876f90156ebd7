using System.Reflection;
using System.Resources;
using System.Globalization;

namespace GalvaNo
{
  class ResourceCulture
  {
    static  public CultureInfo cultureInfo;

    static public void SetCurrentCulture(string name)
    {
      if (string.IsNullOrEmpty(name))
      {
        name = "zh-CN";     
      }
      cultureInfo = new CultureInfo(name);
    }

    static public string GetString(string id)
    {
      string value = "";
      try
      {
        ResourceManager rm = new ResourceManager("ResourceUpdateTool.Resource", Assembly.GetExecutingAssembly());
        value = rm.GetString(id, cultureInfo);
      }
      catch
      {
          value = "No id:" + id + ", please add.";
      }
      return value;
    }
  }
}
