/*
 * Holds the status that every response shares. StateCode is compared as the string "200".
 */
namespace OneBoundCrawler.Response
{
    public class BaseResponse
    {

        public string StateCode { get; set; }
       public string Error_Msg { get; set; }



    }
}
