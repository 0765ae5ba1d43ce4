// Stand-in for the maker's update sign-in COM component (WHSAdminUpdate): only the member the add-in calls.
using System;

namespace WHSAdminUpdate
{
    public class CWHSAdminUpdateClass
    {
        // The certificates that identify the given ID: here just the ID itself.
        public Array GetAuthCert(string certId)
        {
            return new[] { certId };
        }
    }
}
