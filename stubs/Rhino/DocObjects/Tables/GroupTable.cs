// Stand-in of the host (Rhino), not the host: groups of objects, each with a name and members.
using System;
using System.Collections.Generic;

namespace Rhino.DocObjects.Tables
{
    public class GroupTable
    {
        private readonly List<string> names = new List<string>();
        private readonly List<List<Guid>> members = new List<List<Guid>>();

        internal GroupTable()
        {
        }

        public int Add()
        {
            return Add(null, new Guid[0]);
        }

        public int Add(string groupName, IEnumerable<Guid> objectIds)
        {
            names.Add(groupName);
            members.Add(new List<Guid>(objectIds));
            return names.Count - 1;
        }

        public bool AddToGroup(int groupIndex, Guid objectId)
        {
            if (groupIndex < 0 || groupIndex >= members.Count) return false;
            members[groupIndex].Add(objectId);
            return true;
        }

        public bool ChangeGroupName(int groupIndex, string newName)
        {
            if (groupIndex < 0 || groupIndex >= names.Count) return false;
            names[groupIndex] = newName;
            return true;
        }

        // HOST PART: the name of a group (null when it has none).
        public string GroupName(int groupIndex) => names[groupIndex];

        // HOST PART: the ids of a group's members, in the order they were added.
        public Guid[] GroupMembers(int groupIndex) => members[groupIndex].ToArray();
    }
}
