namespace MarketingPlatform.Client.CommandLineParser
{
    public sealed class UpdateCacheDirSwitch : CommandLineSwitch
    {
        private static UpdateCacheDirSwitch singleton = null;

        /// <summary>
        /// Our singleton accessor to this switch.
        /// </summary>
        public static UpdateCacheDirSwitch Switch
        {
            get
            {
                // Created on first access and then reused, so values the parser adds stay visible
                // to every later reader of Switch.
                if (singleton == null)
                {
                    singleton = new UpdateCacheDirSwitch();
                }
                return singleton;
            }
        }

        /// <summary>
        /// The parser's dictionary must hold this under the lower-case key "ucd". There is no short
        /// name.
        /// </summary>
        private UpdateCacheDirSwitch()
            : base("ucd", null)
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
