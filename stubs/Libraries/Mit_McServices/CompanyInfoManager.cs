// Stand-in for Mit_McServices.CompanyInfo (the studio's company info service): logs the pages it is asked to open.
using UnityEngine;

namespace Mit_McServices.CompanyInfo
{
    public class CompanyInfoManager
    {
        private static CompanyInfoManager instance;

        public static CompanyInfoManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new CompanyInfoManager();
                }
                return instance;
            }
        }

        public void DisplayPrivacyPolicy()
        {
            Debug.Log("CompanyInfo: display privacy policy");
        }
    }
}
