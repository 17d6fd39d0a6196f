/*
 * Routed event arguments that carry an exception in the public ErrorException field, which the
 * constructor leaves unset.
 */
using System;
using System.Windows;
namespace GifImageLib
{
    public class GifImageExceptionRoutedEventArgs : RoutedEventArgs
    {

        public Exception ErrorException;

        public GifImageExceptionRoutedEventArgs(RoutedEvent routedEvent, Object obj)
            :
            base(routedEvent, obj)
        {
        }
    }
}
