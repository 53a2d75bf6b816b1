/*
 * Keeps the bulletin list and the current bulletin in step with a rich text editor, and handles
 * the routed Save, SaveAs, New, Open and Delete commands plus a preview command. Bulletins come
 * from the imported controller once imports finish. The view supplies the editor through Rtf and
 * the list selection through SetSelectedItems. Preview saves the current bulletin, renders it
 * through IMakeBulletin, and opens the resulting image. A design-time subclass fills the list with
 * sample data.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Quabetro.Core.Contracts;
using Quabetro.Infrastructure;
using Quabetro.Model.Contracts;
using Quabetro.Shared;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Win32;

namespace Quabetro.Bulletin
{
    [ViewExport(Id = "D566354C-9EF9-4671-86E2-1C2AD0E3FBB5", ParentId = "396B64CC-754B-4221-BA09-BD5F90262449", RegionName = "MainNavigationRegion", Index = "30",
        TitleKey = "Bulletin_NavTitle", ImageUri="pack://application:,,,/Quabetro.Bulletin;component/Resources/BulletinMainNav.png")]
    class BulletinManagerViewModel : ViewModel
    {
        public BulletinManagerViewModel()
        {
            // In design mode nothing here runs, so _previewCommand stays null and no command
            // bindings exist.
            if (!Quabetro.Shared.Utility.IsDesignMode(this))
            {
                // Preview is enabled only when a bulletin is current and exactly one list item is
                // selected.
                _previewCommand = new DelegateCommand(Preview, () => Selected != null
                                                                    && _selectedItems.Count == 1);
                //rtf
                var binding = new CommandBinding(ApplicationCommands.Save, Save);
                // Each routed command binding is registered for the class and also added to this
                // instance's CommandBindings.
                CommandManager.RegisterClassCommandBinding(typeof(BulletinManagerViewModel), binding);
                CommandBindings.Add(binding);

                binding = new CommandBinding(ApplicationCommands.SaveAs, SaveRtfAs);
                CommandManager.RegisterClassCommandBinding(typeof(BulletinManagerViewModel), binding);
                CommandBindings.Add(binding);

                binding = new CommandBinding(ApplicationCommands.New, NewRtf);
                CommandManager.RegisterClassCommandBinding(typeof(BulletinManagerViewModel), binding);
                CommandBindings.Add(binding);

                binding = new CommandBinding(ApplicationCommands.Open, OpenRtf);
                CommandManager.RegisterClassCommandBinding(typeof(BulletinManagerViewModel), binding);
                CommandBindings.Add(binding);

                // Delete is enabled only while at least one item is selected.
                binding = new CommandBinding(ApplicationCommands.Delete, Delete, (sender, args) => args.CanExecute = _selectedItems.Any());
                CommandManager.RegisterClassCommandBinding(typeof(BulletinManagerViewModel), binding);
                CommandBindings.Add(binding);
            }
        }

        [Import(typeof(BulletinManagerView))]
        public override FrameworkElement View { get; set; }

        private readonly ObservableCollection<IBulletin> _bulletins = new ObservableCollection<IBulletin>();
        public ObservableCollection<IBulletin> Bulletins
        {
            get
            {
                return _bulletins;
            }
        }

        private IBulletin _selected;
        public IBulletin Selected
        {
            get
            {
                return _selected;
            }
            set
            {
                // A non-null value loads that bulletin's RTF and background into the editor, and
                // null clears the editor, so Rtf must already be assigned. The preview command is
                // rechecked afterwards.
                _selected = value;
                if (value != null)
                {
                    Rtf.OpenRtf(Selected.PathToRtf, Selected.Background);
                }
                else
                {
                    Rtf.ClearRtf();
                }
                _previewCommand.RaiseCanExecuteChanged();
                RaisePropertyChanged("Selected");
            }
        }

        private readonly IList<IBulletin> _selectedItems = new List<IBulletin>();
        private QuabetroRichTextEditor _rtf;
        public QuabetroRichTextEditor Rtf
        {
            get { return _rtf; }
            set
            {
                _rtf = value;
                // Gives the editor the preview command, so the value must not be null.
                _rtf.SetPreviewCommand(_previewCommand);
            }
        }

        private void NewRtf(object sender, ExecutedRoutedEventArgs e)
        {
            // Setting Selected to null already clears the editor through its setter.
            Selected = null;
            SetSelectedItems(null);
            Rtf.ClearRtf();
        }
        /// <summary>
        /// Replaces the tracked selection and rechecks Preview. For example, selecting two
        /// bulletins disables it because the count is no longer 1.
        /// </summary>
        public void SetSelectedItems(IEnumerable<IBulletin> selected)
        {
            _selectedItems.Clear();
            selected.ForEach(_selectedItems.Add);
            _previewCommand.RaiseCanExecuteChanged();
        }

        private readonly DelegateCommand _previewCommand;
      

   

        protected override void OnImportsDone()
        {
            // Selecting the first bulletin opens it in the editor, which requires Rtf to be
            // assigned by then. With no bulletins, Selected becomes null and the editor is
            // cleared.
            BulletinController.ForEach(_bulletins.Add);
            Selected = _bulletins.FirstOrDefault();
            base.OnImportsDone();
        }

        [Import]
        IBulletinController BulletinController { get; set; }
        [Import]
        IMakeBulletin BulletinMaker { get; set; }
        private void Preview()
        {
            // Saves first so the image shows unsaved edits. The render call blocks until the image
            // exists, and a null path means rendering failed, so nothing is opened.
            Save(null, null);
            var bulletinImage = BulletinMaker.GenerateBulletinFromRtf(Selected.PathToRtf,Constants.GeneratedImageSizeWidth,Constants.GeneratedImageSizeHeight, Selected.Background);
            if (bulletinImage != null)
                Process.Start(bulletinImage);
        }
        private void Delete(object sender, ExecutedRoutedEventArgs executedRoutedEventArgs)
        {
            // Only an explicit false result cancels, so true or null both go on to delete.
            Confirm("Delete?", "Confirm Delete", (dialogResult, state) =>
                            {
                                if(dialogResult == false)
                                {
                                    return;
                                }
                                // Copied first because removing items from Bulletins can change
                                // the list's selection. That change refills _selectedItems through
                                // the view's selection handler while the loop is running.
                                var toDelete = _selectedItems.ToArray();
                                BulletinController.DeleteBulletin(toDelete.Select(x => x.Id));
                                foreach(var x in toDelete)
                                {
                                    Bulletins.Remove(x);
                                }
                                // After deletion the first remaining bulletin becomes current, or
                                // none if the list is empty.
                                Selected = _bulletins.FirstOrDefault();
                            });

        }
        private void Save(Object sender, ExecutedRoutedEventArgs executedRoutedEventArgs)
        {
            // With no current bulletin, Save behaves as SaveAs and creates a new bulletin.
            if (Selected == null)
            {
                SaveRtfAs(null, null);
                return;
            }
            var path = Selected.PathToRtf;
            // Overwrites the existing file, then stores the editor's background on the bulletin
            // and persists it through the controller.
            Rtf.SaveAsRtf(path);
            Selected.Background = Rtf.RtfBackground;
            BulletinController.Update(Selected);
        }

        private void SaveRtfAs(Object sender, ExecutedRoutedEventArgs executedRoutedEventArgs)
        {
            var vm = new SaveRtfDialogViewModel();
            Prompt(vm, dialogResult =>
                           {
                               // Only a true result proceeds, so both cancel and null abort.
                               if (dialogResult != true)
                               {
                                   return;
                               }
                               var path = BulletinController.GenerateSaveRtfPath();
                               Rtf.SaveAsRtf(path);
                               // The file is written before the record is added. The name is
                               // trimmed, so "  Notice " becomes "Notice".
                               var bulletin = BulletinController.AddBulletin(path,vm.Name.Trim(), Rtf.RtfBackground);
                               Bulletins.Add(bulletin);
                               // Making the new bulletin current reopens it in the editor from its
                               // saved path.
                               Selected = bulletin;
                           });

        }
        private void OpenRtf(object sender, RoutedEventArgs e)
        {
            var openDialog = new OpenFileDialog
                                 {
                                     InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                                     Multiselect = false,
                                     Title="Open Rich Text File",
                                     Filter="Rtf (*.rtf)|*.rtf"
                                 };
            var result = openDialog.ShowDialog();
            if(true != result)
                return;
            // An opened file is not tied to any bulletin. Clearing Selected means a later Save
            // goes through SaveAs and stores it as a new bulletin.
            Selected = null;
            Rtf.OpenRtf(openDialog.FileName, null);
        }
    }

    /// <summary>
    /// Design-time data of ten bulletins with Ids 0 to 9 and names such as "0some name".
    /// </summary>
    class DesignBulletinManagerViewModel : BulletinManagerViewModel
    {
        public DesignBulletinManagerViewModel()
        {
            for (var i = 0; i < 10; ++i)
            {
                Bulletins.Add(new SomeIBulletin
                                  {
                                      Id = i,
                                      Background = "Green",
                                      InsertedAt = DateTime.Now,
                                      Name = i +"some name" ,
                                      PathToRtf = "some path"
                                  });
            }
        }

        /// <summary>
        /// A minimal IBulletin with settable properties, used only for the sample data.
        /// </summary>
        private class SomeIBulletin : IBulletin
        {
            public int Id { get; set; }

            public string PathToRtf { get; set; }

            public DateTime InsertedAt { get; set; }

            public string Name { get; set; }

            public string Background { get; set; }
        }
    }
}
