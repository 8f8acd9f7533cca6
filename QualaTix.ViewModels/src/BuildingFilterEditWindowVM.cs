/*
 * Creates, renames or deletes a named building filter kept in the persisted
 * Settings.Default.BuildingFilterDataList. Whether the window edits or adds is read from
 * BrideVexCore.IsEditModeWindow. In edit mode the view model works on the EditingBuildindFilter
 * object itself, so a rename changes that list entry in place. Every button, including unknown
 * ones, saves where relevant and then closes the window.
 */
using System.Linq;
using QualaTix.Common;
using QualaTix.Core;
using QualaTix.Models;
using QualaTix.ViewModels.Properties;

namespace QualaTix.ViewModels
{
    public class BuildingFilterEditWindowVM : BaseViewModel
    {
        private string _FilterName;

        public string FilterName
        {
            get { return _FilterName; }
            set
            {
                _FilterName = value;

                OnPropertyChanged("FilterName");
            }
        }

        private BuildingFilterData _SelectedBuildFilterData;

        public BuildingFilterData SelectedBuildFilterData
        {
            get { return _SelectedBuildFilterData; }
            set
            {
                _SelectedBuildFilterData = value;

                OnPropertyChanged("SelectedBuildFilterData");
            }
        }

        /// <summary>
        /// Read from the core on every access rather than stored, so it reflects the core's current
        /// flag.
        /// </summary>
        public bool IsEditMode { get => BrideVexCore.Instance.IsEditModeWindow; }

        public BuildingFilterEditWindowVM()
        {
            if (IsEditMode)
            {
                FilterName = BrideVexCore.Instance.EditingBuildindFilter.FilterName;
                // Refers to the filter being edited, which lets Delete remove it from the list and
                // Edit rename it in place.
                SelectedBuildFilterData = BrideVexCore.Instance.EditingBuildindFilter;
            }
            else
            {
                SelectedBuildFilterData = new BuildingFilterData();
            }
            
        }

        protected override void ButtonAction(string obj)
        {
            base.ButtonAction(obj);
            switch(obj)
            {
            case "Delete":
                Settings.Default.BuildingFilterDataList.Remove(SelectedBuildFilterData);
                Settings.Default.Save();
                break;

            case "Edit":
                // A rename is applied only if no filter already has the new name; otherwise the
                // old name stays, but settings are still saved and the window closes.
                if(Settings.Default.BuildingFilterDataList.FirstOrDefault(item => item.FilterName == FilterName) == null)
                {
                    SelectedBuildFilterData.FilterName = FilterName;
                }
                Settings.Default.Save();
                break;

            case "Add":
                // A name already in the list blocks the add silently, and the window still closes
                // without adding anything.
                if(Settings.Default.BuildingFilterDataList.FirstOrDefault(item => item.FilterName == FilterName) == null)
                {
                    SelectedBuildFilterData.FilterName = FilterName;
                    Settings.Default.BuildingFilterDataList.Add(SelectedBuildFilterData);
                }
                Settings.Default.Save();
                break;

            // Unknown commands also fall through to WindowClose.
            default:
                break;
            }

            WindowClose();
        }
    }

}
