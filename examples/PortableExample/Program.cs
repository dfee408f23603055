/*
 * A NotificationObject subclass raises PropertyChanged, naming the property through a lambda; Main
 * subscribes and then sets Name twice.
 */
using System;
using Portable;

namespace PortableExample
{
    class Person : NotificationObject
    {
        private string name;

        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                // There is no equality check, so each set raises the event and Main prints two
                // lines.
                RaisePropertyChanged(() => Name);
            }
        }
    }

    static class Program
    {
        static void Main()
        {
            var person = new Person();
            person.PropertyChanged += (sender, e) => Console.WriteLine("PropertyChanged: " + e.PropertyName);
            person.Name = "Ada";
            person.Name = "Grace";
        }
    }
}
