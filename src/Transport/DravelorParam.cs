/*
 * Implements IDravelorParam with an Environment name, an active flag and an API token.
 */
using System;

namespace Dravelor.Transport
{
    internal class DravelorParam: IDravelorParam
    {
        public string Environment { get; set; }
        public bool Is_Active { get; set; }
        public string Api_Token { get; set; }
    }
}
