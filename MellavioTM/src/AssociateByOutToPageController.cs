/*
 * Holds the page's bindable state: the entry list loads in the background on construction, and a
 * selection is passed straight to the callback given by the page.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Mellavio.TM.Controllers;
using Microsoft.AppCenter.Crashes;

namespace Mellavio.TM
{
    public class AssociateByOutToPageController : Common.BasePageController
    {
        List<AssociateByOutTo> names;
        public List<AssociateByOutTo> Names
        {
            get { return names; }
            set
            {
                // Assigning the same list, or one equal to it, raises no change notification.
                if (object.Equals(names, value))
                    return;
                names = value;
                OnPropertyChanged();
            }
        }

        string name;
        public string Name
        {
            get { return name; }
            set
            {
                // Ordinal comparison, so a change in letter case alone still notifies.
                if (string.Equals(name, value, StringComparison.Ordinal))
                    return;
                name = value;
                OnPropertyChanged();
            }
        }

        private readonly Action<AssociateByOutTo> selectAction;

        public AssociateByOutToPageController(Action<AssociateByOutTo> selectAction)
        {
            this.selectAction = selectAction;
            // Not awaited: the constructor returns at once, Names stays null until the load
            // finishes, and its setter then updates the bound view.
            Init();
        }

        private async Task Init()
        {
            try
            {
                Names = await AssociateByOutToController.GetAssociateByOutToList();
            }
            catch (Exception ex)
            {
                // Nothing awaits Init, so a failed load is reported here.
                Crashes.TrackError(ex);
                AppHud.Toast(ex.Message);
            }
        }


        public void SetAssociateByOutToName(AssociateByOutTo name)
        {
            selectAction(name);
        }
    }
}
