/*
 * Describes one Steam achievement for Unity's IAchievementDescription and is built by SteamSocial
 * from the achievement's display attributes. The same text serves as both the achieved and
 * unachieved description, image is always null and points is always 0.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Handelabra
{
	public class SteamSocialAchievementDescription : IAchievementDescription
	{
		public SteamSocialAchievementDescription (string id, string title, string description, bool hidden)
		{
			this.id = id;
			this.hidden = hidden;
			this.title = title;
			this.achievedDescription = description;
			this.unachievedDescription = description;
		}

		public string id {get; set;}
		public bool hidden {get; private set;}
		public string title {get; private set;}
		public Texture2D image {get { return null; } }
		public string achievedDescription {get; private set;}
		public string unachievedDescription {get; private set;}
		public int points {get { return 0; } }

		public override string ToString ()
		{
			return string.Format ("[SteamSocialAchievementDescription: id={0}, hidden={1}, title={2}, image={3}, achievedDescription={4}]", id, hidden, title, image, achievedDescription);
		}
	}
}
