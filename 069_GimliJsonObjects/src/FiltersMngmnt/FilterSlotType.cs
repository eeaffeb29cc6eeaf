/*
 * Serializable filter slot kind: None is the default, then Ex or Em.
 */
using System;

namespace Gimli.JsonObjects.FiltersMngmnt
{
    [Serializable]
    public enum FilterSlotType
    {
        None,
        Ex,
        Em
    }
}
