/*
 * Presents one company's contact details for a company info page. Assigning Model copies the
 * company's fields into bindable properties, formats the address into one line, and works out
 * whether the call and email actions are available. The hide, call and email commands come in
 * through the constructor and are exposed unchanged for binding; this class never runs them
 * itself.
 */
using System.Windows.Input;
using CalriRex.Data.Models;
using CalriRex.Models;
using CalriRex.Services;

namespace CalriRex.ViewModels
{
  public class CompanyInfoPageViewModel : ViewModelBase
  {
    private CompanyModel _company;
    private string _companyName;
    private string _address;
    private string _phone;
    private string _fax;
    private string _email;
    private bool _emailEnabled;
    private string _website;
    private bool _callEnabled;
    private IDeviceCapabilities _deviceCapabilities;

    public override object Model 
    {
      get
      {
        return _company;
      }
      set
      {
        // Anything that is not a CompanyModel, including null, leaves _company null and returns
        // early, so the displayed properties keep the values from the previous model.
        _company = value as CompanyModel;

        if (_company == null)
        {
          return;
        }

        CompanyName = _company.Name;
        Address = FormatAddress();
        Phone = _company.Phone;
        // Runs after Phone is set because GetCallEnabled reads the Phone property, not the model;
        // EmailEnabled below depends on Email in the same way.
        CallEnabled = GetCallEnabled();
        Fax = _company.Fax;
        Email = _company.Email;
        EmailEnabled = GetEmailEnabled();
        Website = _company.InternetAddress;
      }
    }

    public string CompanyName 
    {
      get
      {
        return _companyName; 
      }
      set
      {
        SetProperty(ref _companyName, value);
      }
    }

    public string Address 
    {
      get
      {
        return _address;
      }
      set
      {
        SetProperty(ref _address, value);
      }
    }

    /// <summary>
    /// Parts A, B, C and D give "A, B, C D"; null parts come out as empty text, leaving the
    /// separators in place.
    /// </summary>
    private string FormatAddress()
    {
      return string.Format("{0}, {1}, {2} {3}", _company.Address, _company.City, _company.State, _company.Zip);
    }

    public string Phone 
    {
      get
      {
        return _phone;
      }
      set
      {
        SetProperty(ref _phone, value);
      }
    }

    public string Fax 
    {
      get
      {
        return _fax;
      }
      set
      {
        SetProperty(ref _fax, value);
      }
    }

    public string Email 
    {
      get
      {
        return _email;
      }
      set
      {
        SetProperty(ref _email, value);
      }
    }

    public bool EmailEnabled 
    {
      get
      {
        return _emailEnabled;
      }
      set
      {
        SetProperty(ref _emailEnabled, value);
      }
    }

    private bool GetEmailEnabled()
    {
      // Only null or empty counts as missing here, so a whitespace-only address still enables
      // email.
      return !string.IsNullOrEmpty(Email);
    }

    public string Website 
    {
      get
      {
        return _website;
      }
      set
      {
        SetProperty(ref _website, value);
      }
    }

    public bool SupportsPhone
    {
      get { return _deviceCapabilities.SupportsPhone; }
    }

    public bool CallEnabled
    {
      get
      {
        return _callEnabled;
      }
      set
      {
        SetProperty(ref _callEnabled, value);
      }
    }

    private bool GetCallEnabled()
    {
      // Requires both phone support on the device and a phone number with non-whitespace text.
      return SupportsPhone && !string.IsNullOrWhiteSpace(Phone);
    }

    public ICommand HideCompanyInfo { get; protected set; }

    public ICommand CallCompany { get; protected set; }

    public ICommand EmailCompany { get; protected set; }

    public CompanyInfoPageViewModel(IDeviceCapabilities deviceCapabilities, ICommand hideCompanyInfoCommand, ICommand callCompanyCommand, ICommand emailCompanyCommand)
    {
      _deviceCapabilities = deviceCapabilities;

      HideCompanyInfo = hideCompanyInfoCommand;
      CallCompany = callCompanyCommand;
      EmailCompany = emailCompanyCommand;
    }
  }
}
