/*
 * Plain footer contact data with no logic: email, two phone strings, a company name and three
 * customer-service lists.
 */
using System.Collections.Generic;

namespace Mellatec.Portal.Model
{

    public class CustomerService
    {
        public string name { get; set; }
        public List<string> phone { get; set; }
    }

    public class FootData
    {
        public string Email { get; set; }
        public string Tel1 { get; set; }
        public string Tel2 { get; set; }
        public string Company { get; set; }
        /// <summary>
        /// Tel and TelNew entries hold one phone string each, while TelTest entries hold a list of
        /// phones per name.
        /// </summary>
        public List<CustomerServiceModel> Tel { get; set; }

        public List<CustomerServiceModel> TelNew { get; set; }

        public List<CustomerService> TelTest { get; set; }



    }

    public class  CustomerServiceModel  
    {
        public string name { get; set; }

        public string phone { get; set; }
    }



}
