// Stand-in for Material Components' NavigationView: the drawer's header (app:headerLayout) and
// menu (app:menu), read from the layout; a menu choice goes to the listener.
using System.Collections.Generic;
using System.Xml.Linq;
using Android.Views;

namespace Google.Android.Material.Navigation
{
    public class NavigationView : ViewGroup
    {
        readonly List<View> headers = new List<View>();
        IOnNavigationItemSelectedListener listener;

        public interface IOnNavigationItemSelectedListener
        {
            bool OnNavigationItemSelected(IMenuItem item);
        }

        public IMenu Menu { get; private set; }

        /// <summary>
        /// An index past the headers throws here, while Material's NavigationView returns null for
        /// it.
        /// </summary>
        public View GetHeaderView(int index) => headers[index];

        public void SetNavigationItemSelectedListener(IOnNavigationItemSelectedListener listener)
        {
            this.listener = listener;
        }

        internal override void OnInflate(XElement element, LayoutInflater inflater)
        {
            string header = (string)element.Attribute(LayoutInflater.AppNs + "headerLayout");
            if (header != null)
            {
                headers.Add(inflater.Inflate(header));
                Attach(headers[0]);
            }
            Menu = inflater.InflateMenu((string)element.Attribute(LayoutInflater.AppNs + "menu"));
            ((Menu)Menu).Selected = item => listener != null && listener.OnNavigationItemSelected(item);
        }
    }
}
