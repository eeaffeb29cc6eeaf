/*
 * A captioned group of menu items, the unit that root menus are divided into.
 */
using System.Collections.Generic;

namespace SoftMaxPro.Services.ApplicationMenu
{
    public interface IMenuGroup
    {
        string Caption { get; }
        IEnumerable<IMenuItem> MenuItems { get; }
    }
}
