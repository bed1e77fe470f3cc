namespace MarketingPlatform.Client.CommandLineParser
{
    public sealed class LoggedSwitch : CommandLineSwitch
    {
        private static LoggedSwitch singleton = null;

        /// <summary>
        /// Our singleton accessor to this switch.
        /// </summary>
        public static LoggedSwitch Switch
        {
            get
            {
                // Created on first access and then reused, so values the parser adds stay visible
                // to every later reader of Switch.
                if (singleton == null)
                {
                    singleton = new LoggedSwitch();
                }
                return singleton;
            }
        }

        /// <summary>
        /// The parser's dictionary must hold this under the key "l". There is no short name.
        /// </summary>
        private LoggedSwitch()
            : base("l", null)
        {
        }

        /// <summary>
        /// Adds the given value to this switches collection of values.
        /// </summary>
        /// <param name="value">Value to add to switch's collection of values.</param>
        public override void AddSwitchValue(string value)
        {
            switchValues.Add(value);
        }
    }
}
