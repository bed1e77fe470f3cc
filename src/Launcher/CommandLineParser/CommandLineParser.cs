namespace MarketingPlatform.Client.CommandLineParser
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>
    /// This class provides all the logic to parse the command line and split it into switches and its values.
    /// </summary>
    public static class CommandLineParser
    {
        /// <summary>
        /// Takes the command line, as provided by Main and splits it into arguments, picking up any switches along the way.
        /// </summary>
        /// <param name="cmd">The command line as it was passed in through Main. Pass it in unchanged.</param>
        /// <param name="switches">A sorted dictionary that contains entries for all switches that this function
        /// should consider detecting. If the function detects a switch, the dictionary is modified to add aggregated information 
        /// such as the switch value.</param>
        public static void ParseArgumentsIntoSwitches(string[] cmd, SortedDictionary<string, CommandLineSwitch> switches)
        {
            // Each argument is parsed on its own, so a value passed as the next argument is not
            // joined to the switch before it.
            for (int x = 0; x < cmd.Length; ++x)
            {
                string switchName;
                string switchValue;
                ParseArgument(cmd[x], out switchName, out switchValue);

                // Switches are case insensitive, thus lower case before checking dictionary
                switchName = switchName.ToLowerInvariant();
                // Dictionary keys must be lower case, because the name was lowered. Switches
                // without a key are ignored silently.
                if (switches.ContainsKey(switchName))
                {
                    // A repeated switch adds another value rather than replacing the first.
                    switches[switchName].AddSwitchValue(switchValue);
                }
            }
        }

        /// <summary>
        /// Parses a given argument, breaking it into a switch and a value.
        /// </summary>
        /// <param name="argument">Argument to break into switch and value.</param>
        /// <param name="switchName">Switch name as read from the argument.</param>
        /// <param name="switchValue">Switch value as read from the argument.</param>
        internal static void ParseArgument(string argument, out string switchName, out string switchValue)
        {
            // Text without a leading '/' or '-' comes back whole as the value, with no switch
            // name.
            if ((argument.Length == 0) ||
                ((argument[0] != '/') && (argument[0] != '-')))
            {
                // Not a switch
                switchName = string.Empty;
                switchValue = argument;
                return;
            } // End if - Found a switch

            // A lone "/" or "-" has no name after the indicator is stripped, so it is rejected.
            if (argument.Length == 1)
            {
                throw new ApplicationException(string.Format(CultureInfo.CurrentCulture, "SwitchIsMissing", argument));
            }

            argument = argument.Substring(1); // Strip switch indicator

            // Check for switch and value - Note: we do not expect the delimiter to start the switch value!
            int indexOfDelimiter = argument.IndexOfAny(new char[] { ':', '=' });
            // Rejects "/:x" or "-=x", which would give an empty switch name.
            if (indexOfDelimiter == 0)
            {
                throw new ApplicationException("DelimiterMayNotStartSwitch");
            }

            // The split is at the first ':' or '=' only, so "/d:a=b" gives name "d" and value
            // "a=b".
            if (indexOfDelimiter != -1)
            {
                switchValue = argument.Substring(indexOfDelimiter + 1);
                switchName = argument.Substring(0, indexOfDelimiter);
            }
            else
            {
                // Check for switch followed by +/-
                if (argument.Length > 1)
                {
                    // Reached only when more than one character follows the indicator. "-u+" gives
                    // name "u" and value "+", while "-+" keeps "+" as the name.
                    if (argument.EndsWith("+", StringComparison.Ordinal) ||
                        argument.EndsWith("-", StringComparison.Ordinal))
                    {
                        switchName = argument.Substring(0, argument.Length - 1);

                        // Switch +/- value will get assigned as the switch value
                        switchValue = argument.Substring(argument.Length - 1);
                        return;
                    }
                }
                // Could not find any delimiter, thus treat entire argument as switch
                switchName = argument;
                // A bare switch such as "/l" still adds one value, so HasValueAdded becomes true.
                switchValue = string.Empty;
            } // Ended else - Found a delimiter
        }
    }
}
