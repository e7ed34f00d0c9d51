using System.Collections.Generic;
using Microsoft.MediaCenter.UI;

namespace mceTapiRexv2
{
    public class MainMenuItems : ModelItem
    {
        private List<MainMenuItem> menuItems;

        /// <summary>
        /// MainMenuItems constructor
        /// </summary>
        public MainMenuItems()
        {

        }

        /// <summary>
        /// Loads the main menu items.
        /// </summary>
        public void loadMainMenuItems()
        {
            // A new list is created rather than cleared, so lists returned by earlier reads keep
            // their entries.
            menuItems = new List<MainMenuItem>();
            // Menu order follows insertion order.
            menuItems.Add(new MainMenuItem("1497", new Image("resx://mceTapiRexv2/mceTapiRexv2.Resources/Phone"), "Calls"));
            menuItems.Add(new MainMenuItem("459", new Image("resx://mceTapiRexv2/mceTapiRexv2.Resources/Contacts1"), "Contacts"));
            menuItems.Add(new MainMenuItem("1021", new Image("resx://mceTapiRexv2/mceTapiRexv2.Resources/Settings1"), "Settings"));
            menuItems.Add(new MainMenuItem("1009", new Image("resx://mceTapiRexv2/mceTapiRexv2.Resources/galvira"), "About"));
            menuItems.Add(new MainMenuItem("1624", new Image("resx://mceTapiRexv2/mceTapiRexv2.Resources/Search1"), "Search"));
        }
        
        /// <summary>
        /// Gets or sets the menu items.
        /// </summary>
        /// <value>The menu item list.</value>
        public List<MainMenuItem> MenuItems
        {
            get { 
                // The list is built on the first read; a value assigned through the setter is kept.
                if (menuItems == null) loadMainMenuItems();
                return menuItems; 
            }
            set { menuItems = value; }
        }
    }
}
