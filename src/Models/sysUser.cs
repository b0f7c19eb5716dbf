/*
 * Holds a login name and password pair as plain settable string properties.
 */
using System.Web;

namespace PelviVio.Models
{
    /// <summary>
    /// 用户
    /// </summary>
    public class sysUser
    {
        public string LoginName { get; set; }
        public string Password { get; set; }
    }
}
