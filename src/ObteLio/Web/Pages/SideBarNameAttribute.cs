/*
 * Class attribute holding a sidebar name given at construction; a null name throws
 * ArgumentNullException, and it allows one use per class and is not inherited.
 */
using System;

namespace ObteLio.Web.Pages
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    internal sealed class SideBarNameAttribute : Attribute
    {
        private readonly string sidebarName;

        public SideBarNameAttribute(string sidebarName)
        {
            if (sidebarName == null)
                throw new ArgumentNullException(nameof(sidebarName));

            this.sidebarName = sidebarName;
        }

        public string SideBarName => this.sidebarName;
    }
}
