using System.Collections.Generic;
using Microsoft.MediaCenter.UI;
namespace mceTapiRexv2
{
    public class MainMenuItems : ModelItem
    {
        List<MainMenuItem> menuItems;
        public MainMenuItems()
        {
            
        }
        public void loadMainMenuItems()
        {
            // A fresh list is built instead of clearing the old one, so lists returned earlier
            // stay unchanged.
            menuItems = new List<MainMenuItem>();
            // The order of the Add calls is the order of the menu.
            menuItems.Add(new MainMenuItem("1497", new Image(@"resx://mceTapiRexv2/mceTapiRexv2.Resources/Phone"), "Calls"));
            menuItems.Add(new MainMenuItem("459", new Image(@"resx://mceTapiRexv2/mceTapiRexv2.Resources/Contacts1"), "Contacts"));
            menuItems.Add(new MainMenuItem("1021", new Image(@"resx://mceTapiRexv2/mceTapiRexv2.Resources/Settings1"), "Settings"));
            menuItems.Add(new MainMenuItem("1009", new Image(@"resx://mceTapiRexv2/mceTapiRexv2.Resources/galvira"), "About"));
            menuItems.Add(new MainMenuItem("1624", new Image(@"resx://mceTapiRexv2/mceTapiRexv2.Resources/Search1"), "Search"));

        }

        public List<MainMenuItem> MenuItems
        {
            // The list is built on the first read, so a value given to the setter is kept.
            get { if (menuItems == null) loadMainMenuItems(); return menuItems; }
            set { menuItems = value; }
        }

    }
}
