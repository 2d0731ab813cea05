/*
 * Marks a property to be bound from an asynchronous postback, with an optional FormName set by the
 * one-argument constructor.
 */
using System;
using System.Web;

namespace Mellatec.Portal.Utils
{
    /// <summary>
    /// 通过异步回发绑定的属性
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class AjaxPostPropertyAttribute : Attribute
    {
        public AjaxPostPropertyAttribute() { }
        public AjaxPostPropertyAttribute(string formName)
        {
            this.FormName = formName;
        }
        public string FormName { get; set; }
    }
}
