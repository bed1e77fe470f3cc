namespace MarketingPlatform.Client.CommandLineParser
{
    public sealed class UpdateDataSwitch : CommandLineSwitch
    {
        private static UpdateDataSwitch singleton = null;

        /// <summary>
        /// Our singleton accessor to this switch.
        /// </summary>
        public static UpdateDataSwitch Switch
        {
            get
            {
                // Created on first access and then reused, so values the parser adds stay visible
                // to every later reader of Switch.
                if (singleton == null)
                {
                    singleton = new UpdateDataSwitch();
                }
                return singleton;
            }
        }

        /// <summary>
        /// The parser's dictionary must hold this under the key "d". There is no short name.
        /// </summary>
        private UpdateDataSwitch()
            : base("d", null)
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
