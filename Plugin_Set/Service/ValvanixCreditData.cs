/*
 * Serializable data holders for credit information: a wrapper carries a count and a list of
 * per-user entries, and each entry pairs an email with a credit balance and an increment, exposed
 * through plain get/set properties.
 */
using System;
using System.Collections.Generic;

namespace Plugin_Set.Service
{
    //ValvanixCredit数据包装类
    [Serializable]
    public class ValvanixCreditData
    {
        int len_;
        /// <summary>
        /// Set independently of p; nothing here keeps it equal to p.Count.
        /// </summary>
        public int len
        {
            get { return len_; }
            set { len_ = value; }
        }

        List<UserInfo> p_;
        /// <summary>
        /// Null until assigned, since no constructor creates the list.
        /// </summary>
        public List<UserInfo> p
        {
            get { return p_; }
            set { p_ = value; }
        }
    }
    /// <summary>
    /// 用户信息
    /// </summary>
    [Serializable]
    [System.ComponentModel.Description("用户信息")]
    public class UserInfo
    {
        /// <summary>
        /// 用户邮箱
        /// </summary>
        string email_;
        [System.ComponentModel.Description("用户邮箱")]
        public string email
        {
            get { return email_; }
            set { email_ = value; }
        }

        /// <summary>
        /// 用户的UniCoin数量
        /// </summary>
        int credits_;
        [System.ComponentModel.Description("用户的UniCoin数量")]
        public int  credits
        {
            get { return credits_; }
            set { credits_ = value; }
        }

        /// <summary>
        /// 新增加的UniCoin数量
        /// </summary>
        int credits_Inc_;
        /// <summary>
        /// Kept apart from credits; no code here adds it into the balance.
        /// </summary>
        [System.ComponentModel.Description("新增加的UniCoin数量")]
        public int credits_Inc
        {
            get { return credits_Inc_; }
            set { credits_Inc_ = value; }
        }
    }
}
