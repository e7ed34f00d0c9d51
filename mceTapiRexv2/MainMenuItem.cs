    using Microsoft.MediaCenter.UI;

namespace mceTapiRexv2
{
    /// <summary>
    /// One main-menu entry: a resource id for the label, an icon, and the page name that Navigate
    /// hands to GoToPage.
    /// </summary>
    public class MainMenuItem : ModelItem
    {
        /// <summary>
        /// One instance is shared by all menu items and used only for navigation.
        /// </summary>
        static Application application = new Application();
        string resId;
        Image img;
        string page;

        ///<summary>returns a menu item by given parameters</summary>
        ///<changed date="18.06.2011">23:21:03</changed>
        public MainMenuItem(string resId, Image img, string page)
        {
            this.resId = resId;
            this.img = img;
            this.page = page;
        }

        ///<summary>holds the resource id</summary>
        ///<returns>the resource id</returns>
        ///<changed date="18.06.2011">23:20:50</changed>
        public string ResId
        {
            get { return resId; }
            set { resId = value; }
        }

        ///<summary>holds the image</summary>
        ///<returns>the image</returns>
        ///<changed date="18.06.2011">23:20:41</changed>
        public Image Image
        {
            get { return img; }
            set { img = value; }
        }

        ///<summary>holds the page</summary>
        ///<returns>the page</returns>
        ///<changed date="18.06.2011">23:20:32</changed>
        public string Page
        {
            get { return page; }
            set { page = value; }
        }

        ///<summary>navigates to page</summary>
        ///<changed date="18.06.2011">23:20:17</changed>
        public void Navigate()
        {
            // The page string must be a name GoToPage knows, such as "Calls" or "Search".
            application.GoToPage(page);
        }
    }
}
