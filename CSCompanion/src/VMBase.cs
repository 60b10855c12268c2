/*
 * Base view model that raises PropertyChanged for bindings and offers security checks against the
 * signed-in user's info. The SetProperty overloads either store into a backing field or write by
 * reflection to the same-named property on a model object. In both cases they raise the change
 * only when the value differs. UserHasRights and FeatureIsEnabled read SecurityManager.UserInfo
 * for permissions and feature flags.
 */
using System;
using Xamarin.Forms;
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Reflection;
using TeltaLor.Client.Models;
using CSCore;
using QuickMar.Security;

namespace CSCompanion
{
    public abstract class VMBase: INotifyPropertyChanged
    {
        public VMBase ()
		{
		}

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            // object.Equals treats two nulls as equal and uses the type's own Equals, so setting
            // the same value again raises no event and returns false.
            if (object.Equals(storage, value))
                return false;

            storage = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        protected virtual bool SetProperty<T>(CSCore.Entity entity, T value, [CallerMemberName] string propertyName = null)
        {
            if (entity == null)
                return false;

            // The property is found by the caller's member name, so the view model property must
            // share its name with the entity property; if none exists, property is null and the
            // next line throws.
            var property = entity.GetType().GetRuntimeProperty(propertyName);
            if (object.Equals(property.GetValue(entity), value))
                return false;

            // Convert.ChangeType lets a value of another type be stored, e.g. int 3 into a long
            // property; Nullable targets take the value as is, since it cannot convert to them.
            if (Nullable.GetUnderlyingType(property.PropertyType) != null)
                property.SetValue(entity, value);
            else
                property.SetValue(entity, Convert.ChangeType(value, property.PropertyType));
            OnPropertyChanged(propertyName);
            return true;
        }

		/// <summary>
		/// Works like the Entity overload but for any object; an Entity argument binds to the more
		/// specific overload.
		/// </summary>
		protected virtual bool SetProperty<T>(object entity, T value, [CallerMemberName] string propertyName = null)
		{
			if (entity == null)
				return false;

			var property = entity.GetType().GetRuntimeProperty(propertyName);
			if (object.Equals(property.GetValue(entity), value))
				return false;
			
			if (Nullable.GetUnderlyingType (property.PropertyType) != null) {
				property.SetValue (entity, value);
			} else {
				property.SetValue (entity, Convert.ChangeType (value, property.PropertyType));
			}

			OnPropertyChanged (propertyName);
			return true;
		}

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        protected bool UserHasRights(List<SecurityRight> requiredRights)
        {
            UserInfo ui = SecurityManager.UserInfo;
            bool userHasRights = false;
            
            foreach (var right in requiredRights)
            {
                // Any single matching right is enough, and an empty list leaves the result false.
                if (SecurityHelper.HasPermission(ui.PermissionArray, right))
                {
                    userHasRights = true;
                    break;
                }
            }
            return userHasRights;
        }

        protected bool FeatureIsEnabled(string feature)
        {
            UserInfo ui = SecurityManager.UserInfo;
            bool featureActive = true;
            
            // Features not listed count as enabled: if Features maps X to false, X gives false and
            // any other name gives true.
            if(SecurityManager.UserInfo.Features.ContainsKey(feature))
            {
                featureActive = SecurityManager.UserInfo.Features[feature];
            }
            
            return featureActive;
       }
    }
}
