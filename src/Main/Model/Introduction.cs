/*
 * Carries an introduction text with its id and a list of related ids.
 */
using System.Collections.Generic;
namespace MarketingPlatform.Client.Model
{
    public class Introduction
    {
        public int Id { get; set; }
        public string Introduce { get; set; }
        public List<int> Ids { get; set; }
    }
}
