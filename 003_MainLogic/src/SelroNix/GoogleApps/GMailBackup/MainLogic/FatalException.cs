/*
 * An Exception subclass that carries only a message and adds no state or behaviour of its own.
 */
using System;
using System.Reflection;
using MailKit.Net.Imap;
using MimeKit;

namespace SelroNix.GoogleApps.GMailBackup.MainLogic
{
    [Obfuscation]
    public class FatalException : Exception
    {
        public FatalException( string p_message ) : base( p_message )
        {
        }
    }
}
