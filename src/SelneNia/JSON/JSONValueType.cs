namespace SelneNia.JSON
{
    using System;

    /// <summary>
    /// Types of JSON values
    /// </summary>
    public enum JSONValueType
    {
        /// <summary>
        /// String is zero, so an unset JSONValueType reads as String.
        /// </summary>
        String,
        Number,
        Object,
        Array,
        Boolean,
        Null
    }
}
