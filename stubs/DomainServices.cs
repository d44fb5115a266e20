// Stand-in for the domain-services client library: entities with validation and change
// notification, entity sets merged by identity, and queries loaded over HTTP as JSON.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Net.Http;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows;

namespace System.ServiceModel.DomainServices
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class RoundtripOriginalAttribute : Attribute
    {
    }
}

namespace System.ServiceModel.Web
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class WebGetAttribute : Attribute
    {
    }
}

namespace System.ServiceModel.DomainServices.Client
{
    public abstract class Entity : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The key that tells entities apart in a set.
        /// </summary>
        public virtual object GetIdentity()
        {
            return this;
        }

        /// <summary>
        /// Throws ValidationException when the value breaks the property's validation attributes.
        /// </summary>
        protected void ValidateProperty(string propertyName, object value)
        {
            Validator.ValidateProperty(value, new ValidationContext(this) { MemberName = propertyName });
        }

        protected void RaiseDataMemberChanging(string propertyName)
        {
            // Nothing is submitted back, so no original values are kept.
        }

        protected void RaiseDataMemberChanged(string propertyName)
        {
            RaisePropertyChanged(propertyName);
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public enum EntitySetOperations
    {
        None
    }

    public sealed class EntitySet<T> : IEnumerable<T> where T : Entity
    {
        readonly OrderedDictionary<object, T> entities = new OrderedDictionary<object, T>();

        /// <summary>
        /// Adds the loaded entities; one whose identity is already in the set leaves the one there.
        /// </summary>
        internal void Load(IEnumerable<T> loaded)
        {
            foreach (T entity in loaded)
            {
                entities.TryAdd(entity.GetIdentity(), entity);
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return entities.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public abstract class EntityContainer
    {
        readonly Dictionary<Type, object> sets = new Dictionary<Type, object>();

        protected void CreateEntitySet<T>(EntitySetOperations operations) where T : Entity
        {
            sets.Add(typeof(T), new EntitySet<T>());
        }

        public EntitySet<T> GetEntitySet<T>() where T : Entity
        {
            return (EntitySet<T>)sets[typeof(T)];
        }
    }

    public sealed class QueryResult<T>
    {
        public int TotalCount { get; set; }

        public IEnumerable<T> RootResults { get; set; }
    }

    public sealed class DomainServiceFault
    {
    }

    public sealed class EntityQuery<T> where T : Entity
    {
        internal EntityQuery(string queryName)
        {
            QueryName = queryName;
        }

        public string QueryName { get; private set; }
    }

    public sealed class LoadOperation<T> where T : Entity
    {
        public event EventHandler Completed;

        public Exception Error { get; private set; }

        /// <summary>
        /// Waits for the rows, loads them into the set and raises Completed. A failure raises
        /// Completed with Error set, then throws, as nothing marks the error handled.
        /// </summary>
        internal void Complete(EntityQuery<T> query, Task<QueryResult<T>> fetch, EntitySet<T> set)
        {
            try
            {
                set.Load(fetch.Result.RootResults);
            }
            catch (AggregateException ex)
            {
                Error = ex.InnerException;
            }
            Completed?.Invoke(this, EventArgs.Empty);
            if (Error != null)
            {
                throw new InvalidOperationException("Load operation failed for query '" + query.QueryName + "'. " + Error.Message, Error);
            }
        }
    }

    public abstract class DomainClient
    {
        internal abstract Task<QueryResult<T>> Query<T>(EntityQuery<T> query) where T : Entity;
    }

    public sealed class WebDomainClient<TContract> : DomainClient where TContract : class
    {
        static readonly HttpClient http = new HttpClient();
        readonly Uri serviceUri;

        public WebDomainClient(Uri serviceUri)
        {
            this.serviceUri = serviceUri;
        }

        /// <summary>
        /// GETs &lt;service&gt;/&lt;query name&gt;; a relative service address is taken from the
        /// app's source address.
        /// </summary>
        internal override async Task<QueryResult<T>> Query<T>(EntityQuery<T> query)
        {
            Uri service = serviceUri.IsAbsoluteUri ? serviceUri : new Uri(Application.Current.Source, serviceUri);
            string json = await http.GetStringAsync(service + "/" + query.QueryName);
            return JsonSerializer.Deserialize<QueryResult<T>>(json);
        }
    }

    public abstract class DomainContext
    {
        readonly DomainClient domainClient;
        EntityContainer entityContainer;

        protected DomainContext(DomainClient domainClient)
        {
            this.domainClient = domainClient;
        }

        public EntityContainer EntityContainer
        {
            get { return entityContainer ?? (entityContainer = CreateEntityContainer()); }
        }

        protected abstract EntityContainer CreateEntityContainer();

        /// <summary>
        /// Checks each argument against its parameter's validation attributes.
        /// </summary>
        protected void ValidateMethod(string methodName, IDictionary<string, object> parameters)
        {
            foreach (ParameterInfo parameter in GetType().GetMethod(methodName).GetParameters())
            {
                var context = new ValidationContext(this) { MemberName = parameter.Name };
                Validator.ValidateValue(parameters[parameter.Name], context, parameter.GetCustomAttributes<ValidationAttribute>());
            }
        }

        protected EntityQuery<T> CreateQuery<T>(string queryName, IDictionary<string, object> parameters, bool hasSideEffects, bool isComposable) where T : Entity
        {
            return new EntityQuery<T>(queryName);
        }

        /// <summary>
        /// Starts the query; the rows are loaded and Completed raised on the Dispatcher.
        /// </summary>
        public LoadOperation<T> Load<T>(EntityQuery<T> query) where T : Entity
        {
            var operation = new LoadOperation<T>();
            Task<QueryResult<T>> fetch = domainClient.Query(query);
            EntitySet<T> set = EntityContainer.GetEntitySet<T>();
            Deployment.Current.Dispatcher.BeginInvoke(() => operation.Complete(query, fetch, set));
            return operation;
        }
    }
}

namespace System.ServiceModel.DomainServices.Client.ApplicationServices
{
    public abstract class WebContextBase
    {
        protected WebContextBase()
        {
            Current = this;
        }

        public static WebContextBase Current { get; private set; }
    }
}
