/*
 * Flag values for a word-check result; each is a separate bit, so values combine, e.g. BadWord |
 * Domain = 6.
 */
using System;

namespace Crosstales.BWF.Model
{
    #region Enumerations

    /// <summary>Mask for word result.</summary>
    [Flags, Serializable]
    public enum ManagerMask
    {
        None = 0,
        /// <summary>
        /// All is its own bit, not the union of the others.
        /// </summary>
        All = 1,
        BadWord = 2,
        Domain = 4,
        Capitalization = 8,
        Punctuation = 16
    }

    #endregion
}
