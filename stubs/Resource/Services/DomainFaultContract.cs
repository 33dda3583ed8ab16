// Stand-in for Resource.Services.FaultContracts.DomainFaultContract of the maker's in-house
// framework: the detail of the FaultException the services throw with validation messages.
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Resource.Services.FaultContracts
{
    [DataContract]
    public class DomainFaultContract
    {
        public DomainFaultContract()
        {
            Messages = new List<string>();
        }

        public DomainFaultContract(IEnumerable<string> messages)
        {
            Messages = new List<string>(messages);
        }

        [DataMember]
        public List<string> Messages { get; set; }
    }
}
