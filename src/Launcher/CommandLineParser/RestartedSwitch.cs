namespace MarketingPlatform.Client.CommandLineParser
{
    public sealed class RestartedSwitch : CommandLineSwitch
    {
        private static RestartedSwitch singleton = null;

        /// <summary>
        /// Our singleton accessor to this switch.
        /// </summary>
        public static RestartedSwitch Switch
        {
            get
            {
                if (singleton == null)
                {
                    singleton = new RestartedSwitch();
                }
                return singleton;
            }
        }

        /// <summary>
        /// The parser's dictionary must hold this under the key "r". There is no short name.
        /// </summary>
        private RestartedSwitch()
            : base("r", null)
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
