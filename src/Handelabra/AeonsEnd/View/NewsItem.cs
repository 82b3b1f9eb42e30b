/*
 * Gives a typed, read-only view of a Parse NewsItem record. Each property reads one stored field
 * through BaseParseObject's helpers. A missing field reads as null, zero, an empty list or a null
 * date rather than throwing. The public key constants are the field names those properties read.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Parse;
using UnityEngine;

namespace Handelabra.AeonsEnd.View
{
    /// <summary>
    /// ParseClassName ties this subclass to the Parse class named NewsItem.
    /// </summary>
    [ParseClassName("NewsItem")]
    public class NewsItem : BaseParseObject
    {
        public const string TitleKey = "title";
        public const string DescriptionKey = "description";
        public const string ButtonTitleKey = "buttonTitle";
        public const string ButtonURLKey = "buttonURL";
        public const string ImageKey = "image";
        public const string WeightKey = "weight";
        public const string MinBuildKey = "minBuild";
        public const string MaxBuildKey = "maxBuild";
        public const string PlatformsKey = "platforms";
        public const string StoresKey = "stores";
        public const string OwnedExpansionsKey = "ownedExpansions";
        public const string MissingExpansionsKey = "missingExpansions";
        public const string StartDateKey = "startDate";
        public const string EndDateKey = "endDate";

        public string Title { get { return GetValue<string>(TitleKey); } }
        public string Description { get { return GetValue<string>(DescriptionKey); }  }
        public string ButtonTitle { get { return GetValue<string>(ButtonTitleKey); } }
        public string ButtonURL { get { return GetValue<string>(ButtonURLKey); } }
        public ParseFile Image { get { return GetValue<ParseFile>(ImageKey); } }
        /// <summary>
        /// Returns null when there is no image or the file has no URL; otherwise it returns the
        /// URL's absolute string.
        /// </summary>
        public string ImageURL { get { var f = Image; return f != null && f.Url != null ? f.Url.AbsoluteUri : null; } }
        /// <summary>
        /// Weight and the build bounds default to 0 when absent, so a missing MinBuild or MaxBuild
        /// can't be told apart from a stored 0.
        /// </summary>
        public int Weight { get { return GetValue<int>(WeightKey); } }
        public int MinBuild { get { return GetValue<int>(MinBuildKey); } }
        public int MaxBuild { get { return GetValue<int>(MaxBuildKey); } }
        /// <summary>
        /// A missing list field gives a new empty list; otherwise it gives a deferred sequence of
        /// each element's ToString().
        /// </summary>
        public IEnumerable<string> Platforms { get { return GetStringList(PlatformsKey); } }
        public IEnumerable<string> Stores { get { return GetStringList(StoresKey); } }
        public IEnumerable<string> OwnedExpansions { get { return GetStringList(OwnedExpansionsKey); } }
        public IEnumerable<string> MissingExpansions { get { return GetStringList(MissingExpansionsKey); } }
        /// <summary>
        /// Because the type is nullable, a missing start or end date reads as null rather than
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? StartDate { get { return GetValue<DateTime?>(StartDateKey); } }
        public DateTime? EndDate { get { return GetValue<DateTime?>(EndDateKey); } }
    }
}
