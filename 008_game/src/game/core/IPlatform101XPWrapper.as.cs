/*
 * Offers a shared instance whose Init, LogIn and LogOut do nothing. The instance field is
 * protected and static, so a subclass can assign its own instance and override these virtual
 * methods.
 */
using System;
using PlayScript;

namespace game.core
{
    public class IPlatform101XPWrapper : _root.Object
    {
        protected static IPlatform101XPWrapper s_instance = new IPlatform101XPWrapper();
        
        public static IPlatform101XPWrapper instance {
            get {
                return s_instance;
            }
        }

        public IPlatform101XPWrapper() { 
        }

        public virtual void Init(Delegate callback) {
        	
        }

        public virtual void LogIn() {
        	
        }

        public virtual void LogOut() {
        	
        }

	}
}
