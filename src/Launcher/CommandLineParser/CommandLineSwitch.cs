namespace MarketingPlatform.Client.CommandLineParser
{
    using System;
    using System.Collections.Specialized;

    /// <summary>
    /// Base for switches the parser fills in. Subclasses supply the name and decide what to store
    /// for each occurrence.
    /// </summary>
    public abstract class CommandLineSwitch
    {
        private string switchName;
        private string switchShortName;
        /// <summary>
        /// Protected so that overrides of AddSwitchValue can append to it directly.
        /// </summary>
        protected StringCollection switchValues;

        /// <summary>
        /// Gets this switch's name.
        /// </summary>
        public string Name { get { return switchName; } }

        /// <summary>
        /// Gets this switch's short name (alias).
        /// </summary>
        public string ShortName { get { return switchShortName; } }

        /// <summary>
        /// Gets this switch's values.
        /// </summary>
        public StringCollection Values { get { return switchValues; } }

        /// <summary>
        /// Gets whether there was a value added and set, and hence we do not need 
        /// to use defaults instead.
        /// </summary>
        public bool HasValueAdded { get { return switchValues.Count > 0; } }

        /// <summary>
        /// The parser matches against its own dictionary keys, never against Name or ShortName.
        /// </summary>
        protected CommandLineSwitch(string switchName, string switchShortName)
        {
            switchValues = new StringCollection();
            this.switchName = switchName;
            this.switchShortName = switchShortName;
        }

        /// <summary>
        /// Adds the given value to this switches collection of values. Most switches will accept only one value.
        /// </summary>
        /// <param name="value">Value to add to switch's collection of values.</param>
        public virtual void AddSwitchValue(string value)
        {
            // Every occurrence is kept in arrival order, duplicates included.
            switchValues.Add(value);
        }

        /// <summary>
        /// Helper function for CommandLineArgument classes that validates the value being within a range
        /// of allowed values.
        /// </summary>
        /// <param name="value">Value to check.</param>
        /// <param name="allowedValues">Array of allowed values </param>
        /// <returns>True, if value is within allowedValues OR allowedValues is null. False, if value is
        /// NOT within allowedValues.</returns>
        internal static bool IsValueWithinRange(string value, string[] allowedValues)
        {
            // A null list places no restriction on the value.
            if (allowedValues == null)
            {
                // No restriction on value: Always true
                return true;
            }

            for (int x = 0; x < allowedValues.Length; ++x)
            {
                // Compared ordinally and ignoring case, so "ON" matches "on". A null value matches
                // no entry.
                if (allowedValues[x].Equals(value, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
