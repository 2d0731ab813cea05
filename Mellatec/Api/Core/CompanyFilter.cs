/*
 * Looks up a company by the id text in bank_id and returns a new Company carrying only its id and
 * name, or throws code 15 when no row matches.
 */
using System.Linq;
using Mellatec.Api.Domain;
using Mellatec.Utilities.Configuration;
using Mellatec.Utilities.Helpers;

namespace Mellatec.Api.Core
{
    public class CompanyFilter
    {
        public static Company RequiredBankId(string bank_id, string fieldName)
        {
            return RequiredBankId(bank_id, fieldName, "EN");
        }

        public static Company RequiredBankId(string bank_id, string fieldName, string language)
        {
            var bankId = DataTypeHelper.GetLongNull(bank_id);
            using (var db = new Data.SqlClient.ErpEntities())
            {
                var shopBank = db.Companies.FirstOrDefault(o => o.CompanyId == bankId);
                if (shopBank == null)
                    throw new MellatecException(300, (int)LogicLayerError.ApiPortal, 15, language, fieldName, bank_id);

                // The result is a fresh Company built while the context is open, so callers never
                // hold the entity from the disposed context.
                return new Company
                {
                    CompanyId = shopBank.CompanyId,
                    CompanyName = shopBank.CompanyName
                };
            }
        }
    }
}
