/*
 * Holds the front and back images of an ID card, as strings and as file models, plus a member and
 * group name pair with value equality.
 */
using System;

namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    public class MemberIdCard
    {
        public string Front { get; set; }
        public string Back { get; set; }
        public FileModel FrontFile { get; set; }
        public FileModel BackFile { get; set; }
    }

    public class MemberIdCardName : IEquatable<MemberIdCardName>
    {
        public string MemberName { get; set; }
        public string GroupName { get; set; }
        public bool HasGroupName => !string.IsNullOrEmpty(GroupName);

        public bool Equals(MemberIdCardName cardIdName)
        {
            return cardIdName.MemberName == MemberName
                    && cardIdName.GroupName == GroupName;
        }

        public override int GetHashCode()
        {
            // Hashes the concatenated names, which agrees with Equals: equal pairs always give
            // equal hashes.
            return (MemberName + GroupName).GetHashCode();
        }
    }
}
