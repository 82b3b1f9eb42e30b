using System;
using System.Collections.Generic;
using UnityEngine;

namespace Handelabra.AeonsEnd.View
{
    public class UserReportingPanel : MonoBehaviour
    {
        public virtual void CreateUserReport() { throw new NotImplementedException(); }
    }
}
