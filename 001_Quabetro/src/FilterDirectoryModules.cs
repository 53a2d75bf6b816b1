/*
 * Decides whether a module assembly found in the modules folder is loaded for the current
 * application mode. The constructor layers four name lists. Standard is base plus feature modules.
 * Cruise liner is standard plus time change, minus the PowerPoint converter. Cinema player is
 * standard plus cinema and downloader modules, minus intermission, bulletin and scheduler.
 * ShouldLoadModule first lets the two MediaLooks configure assemblies through based on the
 * installed video platform, then checks the list for the mode and logs each decision.
 */
#region

using System.Collections.Generic;
using Quabetro.Infrastructure;
using Quabetro.Shared;
using Utility = Quabetro.Shared.Utility;

#endregion

namespace Quabetro
{
  internal class FilterDirectoryModules
  {
    readonly List<string> _base = new List<string>();
    readonly List<string> _standard = new List<string>();
    readonly List<string> _cruiseLiner = new List<string>();
    readonly List<string> _cinemaPlayer = new List<string>();

    public FilterDirectoryModules()
    {
      _base.Add("Quabetro.Core.Contracts.dll");
      _base.Add("Quabetro.Core.dll");
      _base.Add("Quabetro.Model.Contracts.dll");
      _base.Add("Quabetro.Model.Data.dll");
      _base.Add("Quabetro.Player.Contracts.dll");
      _base.Add("Quabetro.Video.Contracts.dll");
      _base.Add("Quabetro.Scheduler.Contracts.dll");
      _base.Add("Quabetro.Updater.Contracts.dll");
      _base.Add("Quabetro.Styles.dll");

      // Order matters: AddRange copies _base as it is at this moment, so names added to _base
      // afterwards would not reach the derived lists. The same holds where later lists copy
      // _standard.
      _standard.AddRange(_base);
      _standard.Add("Quabetro.SystemLogs.dll");
      _standard.Add("Quabetro.ContentLibrary.dll");
      _standard.Add("Quabetro.Content.Contracts.dll");
      _standard.Add("Quabetro.Converter.PowerPoint.dll");
      _standard.Add("Quabetro.Intermission.dll");
      _standard.Add( "Quabetro.Intermission.Contracts.dll" );
      _standard.Add("Quabetro.Scheduler.dll");
      _standard.Add("Quabetro.VersionDownloader.dll");
      _standard.Add("Quabetro.Bulletin.dll");

      _cruiseLiner.AddRange(_standard);
      _cruiseLiner.Add("Quabetro.TimeChange.dll");
      _cruiseLiner.Add("Quabetro.TimeChange.Contracts.dll");
      // List.Remove drops only the first match and does nothing if the name is absent.
      _cruiseLiner.Remove("Quabetro.Converter.PowerPoint.dll");

      _cinemaPlayer.AddRange(_standard);
      _cinemaPlayer.Add("Quabetro.CinemaPlayer.dll");
      _cinemaPlayer.Add("Quabetro.CinemaPlayer.Contracts.dll");
      _cinemaPlayer.Add("Quabetro.Downloader.Common.dll");
      _cinemaPlayer.Add("Quabetro.Content.Downloader.Manager.dll");
      _cinemaPlayer.Remove("Quabetro.Intermission.dll");
      _cinemaPlayer.Remove("Quabetro.Bulletin.dll");
      // Quabetro.Scheduler.Contracts.dll still loads in this mode because it comes from _base.
      _cinemaPlayer.Remove( "Quabetro.Scheduler.dll" );
      _cinemaPlayer.Remove("Quabetro.Intermission.Contracts.dll");
    }

    /// <summary>
    /// Matching is exact and case-sensitive on the file name with ".dll". For example,
    /// "Quabetro.Scheduler.dll" gives true in Standard and false in CinemaPlayer. The MediaLooks checks
    /// apply in every mode. When their platform test is false, the names fall through to the lists,
    /// which do not contain them, so the result is false.
    /// </summary>
    public bool ShouldLoadModule(string module, ApplicationMode applicationMode)
    {
      if (module == "Quabetro.Video.MediaLooks.Configure.dll" && Utility.IsMediaLooksBap())
      {
        return true;
      }
      if (module == "Quabetro.Video.MediaLooks.Mplatform.Configure.dll" && Utility.IsMediaLooksMplatform())
      {
        return true;
      }
      if (applicationMode == ApplicationMode.CinemaPlayer)
      {
        var load = _cinemaPlayer.Contains(module);
        Logger.Alogger.TraceInformation("AppMode {0} - Module {1} - ShouldLoad {2}", applicationMode, module, load);
        return load;
      }

      if (applicationMode == ApplicationMode.Standard)
      {
        var load = _standard.Contains(module);
        Logger.Alogger.TraceInformation("AppMode {0} - Module {1} - ShouldLoad {2}", applicationMode, module, load);
        return load;
      }

      if (applicationMode == ApplicationMode.CruiseLinerOperator)
      {
        var load = _cruiseLiner.Contains(module);
        Logger.Alogger.TraceInformation("AppMode {0} - Module {1} - ShouldLoad {2}", applicationMode, module, load);
        return load;
      }

      // Any other mode throws, so a new ApplicationMode needs its own list here before it can
      // start.
      throw new System.InvalidOperationException("we don't have a mapping for appmode " + applicationMode);
    }
  }
}
