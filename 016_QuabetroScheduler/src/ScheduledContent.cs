/*
 * A timeline entry for one content item, built on the Telerik Appointment, adding content id,
 * version, rating, duration and license dates. Every property reads and writes fields on the
 * object returned by Storage<ScheduledContent>(). Each setter raises PropertyChanged only when the
 * value really changes. Setting Start also moves End to Start plus DurationInSeconds, so the end
 * time follows from start and length. Copy and CopyFrom build entries either from another
 * ScheduledContent or from a Film picked in the media list.
 */
using System;
using System.ComponentModel;
using Quabetro.Shared.Extensions;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ScheduleView;

namespace Quabetro.Scheduler
{
  public class ScheduledContent : Appointment, INotifyPropertyChanged
  {
    #region Public Properties

    public string Version
    {
      get { return Storage<ScheduledContent>()._version; }
      set
      {
        var storage = Storage<ScheduledContent>();
        if (storage._version != value)
        {
          storage._version = value;
          OnPropertyChanged(() => Version);
        }
      }
    }

    public string Rating
    {
      get { return Storage<ScheduledContent>()._rating; }
      set
      {
        var storage = Storage<ScheduledContent>();
        if (storage._rating != value)
        {
          storage._rating = value;
          OnPropertyChanged(() => Rating);
        }
      }
    }

    public int DurationInSeconds
    {
      get { return Storage<ScheduledContent>()._durationInSeconds; }
      set
      {
        var storage = Storage<ScheduledContent>();
        if (storage._durationInSeconds != value)
        {
          storage._durationInSeconds = value;
          OnPropertyChanged(() => DurationInSeconds);
        }
      }
    }

    /// <summary>
    /// End is recomputed only here, from the current DurationInSeconds. For example, Start 10:00
    /// with 5400 seconds gives End 11:30. Changing DurationInSeconds alone leaves End where it is,
    /// so the duration must be set before Start.
    /// </summary>
    public override DateTime Start
    {
      get { return Storage<ScheduledContent>()._start; }
      set
      {
        var storage = Storage<ScheduledContent>();
        if (storage._start != value)
        {
          storage._start = value;
          End = value.AddSeconds(DurationInSeconds);
          OnPropertyChanged(() => End);
          OnPropertyChanged(() => Start);
        }
      }
    }

    public int ContentId
    {
      get { return Storage<ScheduledContent>()._contentId; }
      set
      {
        var storage = Storage<ScheduledContent>();
        if (storage._contentId != value)
        {
          storage._contentId = value;
          OnPropertyChanged(() => ContentId);
        }
      }
    }

    public DateTime? LicenseStart
    {
      get { return Storage<ScheduledContent>()._licenseStart; }
      set
      {
        var storage = Storage<ScheduledContent>();
        if (storage._licenseStart != value)
        {
          storage._licenseStart = value;
          OnPropertyChanged(() => LicenseStart);
        }
      }
    }

    public DateTime? LicenseEnd
    {
      get { return Storage<ScheduledContent>()._licenseEnd; }
      set
      {
        var storage = Storage<ScheduledContent>();
        if (storage._licenseEnd != value)
        {
          storage._licenseEnd = value;
          OnPropertyChanged(() => LicenseEnd);
        }
      }
    }

    #endregion

    /// <summary>
    /// Returns a new instance filled through CopyFrom, so the copy follows the same field rules as
    /// CopyFrom.
    /// </summary>
    public override IAppointment Copy()
    {
      var copyOfMe = new ScheduledContent();
      copyOfMe.CopyFrom(this);
      return copyOfMe;
    }

    /// <summary>
    /// From another ScheduledContent, Start is assigned after DurationInSeconds so that its setter
    /// derives End from the copied length. From a Film, only the content id and duration are taken,
    /// leaving Start for the caller.
    /// </summary>
    public override void CopyFrom(IAppointment other)
    {
      var appt = other as ScheduledContent;
      if (appt != null)
      {
        UniqueId = appt.UniqueId;
        End = appt.End;
        Rating = appt.Rating;
        DurationInSeconds = appt.DurationInSeconds;
        Version = appt.Version;
        ContentId = appt.ContentId;
        Start = appt.Start;
      }
      else
      {
        var film = other as Film;
        if (film != null)
        {
          ContentId = film.ContentId;
          DurationInSeconds = film.DurationInSeconds;
        }
      }

      // Runs for every kind of input, after the typed fields above.
      base.CopyFrom(other);
    }

    #region Private / Protected Members

    private string _version;
    private string _rating;
    private int _durationInSeconds;
    private DateTime _start;
    private int _contentId;
    private DateTime? _licenseStart;
    private DateTime? _licenseEnd;

    public event PropertyChangedEventHandler PropertyChanged;
    protected override void OnPropertyChanged<P>(System.Linq.Expressions.Expression<Func<P>> propertyExpression)
    {
      // Turns a lambda such as () => Version into its member name, so the string overload raises
      // PropertyChanged with "Version".
      OnPropertyChanged(propertyExpression.Body.CastTo<System.Linq.Expressions.MemberExpression>().Member.Name);
    }
    protected override void OnPropertyChanged(string propertyName)
    {
      var e = new PropertyChangedEventArgs(propertyName);
      // The handler is copied to a local, so a subscriber removed after the null check cannot make
      // the call fail.
      var handler = PropertyChanged;
      if (handler != null)
        handler(this, e);
    }
    #endregion
  }
}
