/*
 * Applies SQL upgrade scripts embedded as resources in this assembly, each once and in ascending
 * sequence order. GetUpgradeStreams picks the resources whose names carry a sequence number, and
 * GetAppliedScripts reads the names already recorded in UpdateScriptsApplied. Upgrade then passes
 * each unrecorded name to ApplyScript, which runs the script and records its name in one
 * transaction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data;
using MySql.Data.MySqlClient;
using System.IO;
using System.Linq;
using Quabetro.Infrastructure;

namespace Quabetro.Model.Data {
   // apply migration scripts deployed with this dll
   /// <summary>Used for running application updates/upgrades/migrations, not DataInitializers.</summary>
   [Export(typeof (IDbUpgrader))]
   class DbUpgrader : IDbUpgrader {
      /// <summary>
      /// Set by MEF composition; both Upgrade and ApplyScript log through it.
      /// </summary>
      [Import] ILogger _logger;

      public void Upgrade() {
         try {
            var streams = GetUpgradeStreams();
            // GetAppliedScripts sits inside the predicate, so the table is queried once per
            // candidate script; a script is skipped only when its full resource name matches a
            // recorded ResourceName exactly.
            Utility.ForEach(streams.Where(x => !GetAppliedScripts().Contains(x.Value)), x => ApplyScript(x.Value));
         } catch (Exception ex) {
            // Any failure is logged here and not rethrown, so callers of Upgrade never see it.
            // This includes a repeated sequence number raised by GetUpgradeStreams.
            _logger.TraceError("Error in UpgradeDatabase ", ex);
         }
      }

      void ApplyScript (string streamName) { 
         using (var script = GetType().Assembly.GetManifestResourceStream(streamName)) {
            // A missing resource is skipped silently and is not recorded as applied.
            if (script == null) return;
            using (var scriptReader = new StreamReader(script)) {
               string scriptContent = scriptReader.ReadToEnd();
               using (var connection = new MySqlConnection(Constants.ConnectionString)) {
                  connection.Open();

                  var trans = connection.BeginTransaction();
                  try {
                     using (var cmd = new MySqlCommand(scriptContent, connection, trans)) {
                        _logger.TraceInformation("Executing {0}-{1}", streamName, scriptContent);
                        cmd.ExecuteNonQuery();
                        // Recording the name under the same transaction means a rolled-back script
                        // is not marked as applied and is tried again on the next Upgrade.
                        scriptContent = "INSERT INTO UpdateScriptsApplied ( ResourceName ) VALUES (@resourceName)";
                        cmd.CommandText = scriptContent;
                        cmd.Parameters.AddWithValue("@resourceName", streamName);
                        cmd.ExecuteNonQuery();
                        trans.Commit();
                     }
                  } catch (Exception ex) {
                     trans.Rollback();
                     _logger.TraceError("Exception thrown in ApplyScript(): {0}", ex.Message);
                     throw;
                  } finally {
                     trans.Dispose();
                  }
               }
            }
         }
      }

      SortedDictionary<int, string> GetUpgradeStreams() {
         string[] resourceNames = GetType().Assembly.GetManifestResourceNames();
         var upgradeScripts = new SortedDictionary<int, string>();
         foreach (string resourceName in resourceNames) {
            var resourceNameSplit = resourceName.Split('^');
            int sequenceNumber;
            // Names need at least three '^'-separated parts with an integer second part:
            // 'Scripts.Up^0003^AddIndex.sql' gives sequence 3, and any other resource is ignored.
            if (resourceNameSplit.Length > 2 && Int32.TryParse(resourceNameSplit[1], out sequenceNumber)) {
               // Add throws on a repeated sequence number, and the sorted keys make Upgrade run
               // scripts in ascending order, e.g. 3 before 10.
               upgradeScripts.Add(sequenceNumber, resourceName);
            }
         }

         return upgradeScripts;
      }

      List<string> GetAppliedScripts () {
         var ranScripts = new List<string>();
         using (var connection = new MySqlConnection(Constants.ConnectionString)) {
            connection.Open();

            using (var cmd = new MySqlCommand("SELECT * FROM UpdateScriptsApplied", connection)) {
               IDataReader rdr = cmd.ExecuteReader();
               while (rdr.Read()) {
                  string resourceName = (string)rdr["ResourceName"];
                  ranScripts.Add(resourceName);
               }
            }
         }

         return ranScripts;
      }
   }
}
