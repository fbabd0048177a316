/*
 * Internal JSON attribute kinds.
 */
namespace SelneNia.JSON
{
    using System;

    /// <summary>
    /// Attribute flags.
    /// </summary>
    internal enum AttrEnum
    {
        None = 0,
        /// <summary>
        /// Shares 0 with None, so the two compare equal.
        /// </summary>
        AttrObject = 0,
        AttrItem,
        AttrArray
    }
}
