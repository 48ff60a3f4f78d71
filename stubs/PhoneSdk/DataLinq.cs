// Stand-in for LINQ to SQL on SQL Server CE (System.Data.Linq), as Windows Phone 7.1 ships it. The database is
// kept in memory, one per connection string, for as long as the process runs. The mapping attributes are read
// by nobody here: a table holds the objects themselves.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Data.Linq.Mapping;

namespace System.Data.Linq.Mapping
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class TableAttribute : Attribute
    {
        public string Name { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class ColumnAttribute : Attribute
    {
        public string Name { get; set; }
        public string Storage { get; set; }
        public string DbType { get; set; }
        public bool IsPrimaryKey { get; set; }
        public bool CanBeNull { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class AssociationAttribute : Attribute
    {
        public string Name { get; set; }
        public string Storage { get; set; }
        public string ThisKey { get; set; }
        public string OtherKey { get; set; }
        public string DeleteRule { get; set; }
        public bool IsForeignKey { get; set; }
    }

    public abstract class MappingSource
    {
    }

    public sealed class AttributeMappingSource : MappingSource
    {
    }
}

namespace System.Data.Linq
{
    public class ForeignKeyReferenceAlreadyHasValueException : InvalidOperationException
    {
    }

    public struct EntityRef<TEntity> where TEntity : class
    {
        TEntity _entity;
        bool _hasValue;

        public TEntity Entity
        {
            get { return _entity; }
            set
            {
                _entity = value;
                _hasValue = true;
            }
        }

        public bool HasLoadedOrAssignedValue { get { return _hasValue; } }
    }

    /// <summary>The many side of an association: calls its attach and detach actions on Add and Remove.</summary>
    public class EntitySet<TEntity> : ObservableCollection<TEntity> where TEntity : class
    {
        readonly Action<TEntity> _onAdd;
        readonly Action<TEntity> _onRemove;

        public EntitySet(Action<TEntity> onAdd, Action<TEntity> onRemove)
        {
            _onAdd = onAdd;
            _onRemove = onRemove;
        }

        public void Assign(IEnumerable<TEntity> entitySource)
        {
            foreach (TEntity entity in this.ToList())
                Remove(entity);
            foreach (TEntity entity in entitySource)
                Add(entity);
        }

        protected override void InsertItem(int index, TEntity item)
        {
            if (Contains(item))
                return;
            base.InsertItem(index, item);
            _onAdd(item);
        }

        protected override void RemoveItem(int index)
        {
            TEntity item = this[index];
            base.RemoveItem(index);
            _onRemove(item);
        }
    }

    interface IPendingChanges
    {
        void Apply(HashSet<object> deleted);
    }

    /// <summary>
    /// A query runs as LINQ to Objects over the shared row list, and the rows are the entity
    /// objects themselves, so a change to a fetched entity is seen at once by every DataContext on
    /// the same connection; LINQ to SQL keeps such changes in its own context until SubmitChanges
    /// writes them.
    /// </summary>
    public sealed class Table<TEntity> : IQueryable<TEntity>, IPendingChanges where TEntity : class
    {
        readonly List<TEntity> _rows;
        readonly IQueryable<TEntity> _query;
        readonly List<TEntity> _inserts = new List<TEntity>();
        readonly List<TEntity> _deletes = new List<TEntity>();

        internal Table(List<TEntity> rows)
        {
            _rows = rows;
            _query = rows.AsQueryable();
        }

        public void InsertOnSubmit(TEntity entity)
        {
            _inserts.Add(entity);
        }

        /// <summary>
        /// Nothing checks that the entity is stored here, so an entity that was never inserted is
        /// simply dropped on SubmitChanges; LINQ to SQL throws InvalidOperationException for an
        /// entity that is not attached.
        /// </summary>
        public void DeleteOnSubmit(TEntity entity)
        {
            _deletes.Add(entity);
        }

        public void DeleteAllOnSubmit<TSubEntity>(IEnumerable<TSubEntity> entities) where TSubEntity : TEntity
        {
            _deletes.AddRange(entities.Cast<TEntity>().ToList());
        }

        void IPendingChanges.Apply(HashSet<object> deleted)
        {
            deleted.UnionWith(_deletes);
            _rows.RemoveAll(_deletes.Contains);
            _rows.AddRange(_inserts.Except(_rows).Except(_deletes).ToList());
            _inserts.Clear();
            _deletes.Clear();
        }

        public Type ElementType { get { return _query.ElementType; } }
        public Expression Expression { get { return _query.Expression; } }
        public IQueryProvider Provider { get { return _query.Provider; } }

        public IEnumerator<TEntity> GetEnumerator()
        {
            return _query.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class DataContext : IDisposable
    {
        static readonly Dictionary<string, Dictionary<Type, IList>> Databases = new Dictionary<string, Dictionary<Type, IList>>();
        readonly string _connection;
        readonly Dictionary<Type, object> _tables = new Dictionary<Type, object>();
        readonly HashSet<object> _deleted = new HashSet<object>();

        public DataContext(string fileOrConnection, MappingSource mapping)
        {
            _connection = fileOrConnection;
        }

        public bool DatabaseExists()
        {
            lock (Databases)
                return Databases.ContainsKey(_connection);
        }

        public void CreateDatabase()
        {
            lock (Databases)
                Databases.Add(_connection, new Dictionary<Type, IList>());
        }

        public Table<TEntity> GetTable<TEntity>() where TEntity : class
        {
            object table;
            if (!_tables.TryGetValue(typeof(TEntity), out table))
                _tables[typeof(TEntity)] = table = new Table<TEntity>((List<TEntity>)Rows(typeof(TEntity)));
            return (Table<TEntity>)table;
        }

        /// <summary>Applies the pending inserts and deletes, then inserts the new entities that the EntitySet
        /// members of the stored entities hold (but those deleted here).</summary>
        public void SubmitChanges()
        {
            foreach (IPendingChanges table in _tables.Values)
                table.Apply(_deleted);
            Dictionary<Type, IList> database;
            lock (Databases)
                database = Databases[_connection];
            foreach (KeyValuePair<Type, IList> table in database.ToList())
            {
                foreach (PropertyInfo property in table.Key.GetProperties())
                {
                    Type type = property.PropertyType;
                    if (!type.IsGenericType || type.GetGenericTypeDefinition() != typeof(EntitySet<>))
                        continue;
                    IList children = Rows(type.GetGenericArguments()[0]);
                    foreach (object entity in table.Value.Cast<object>().ToList())
                    {
                        foreach (object child in (IEnumerable)property.GetValue(entity))
                        {
                            if (!children.Contains(child) && !_deleted.Contains(child))
                                children.Add(child);
                        }
                    }
                }
            }
        }

        IList Rows(Type entityType)
        {
            lock (Databases)
            {
                Dictionary<Type, IList> database = Databases[_connection];
                IList rows;
                if (!database.TryGetValue(entityType, out rows))
                    database[entityType] = rows = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(entityType));
                return rows;
            }
        }

        /// <summary>
        /// Does nothing, so the context still works after Dispose, unlike LINQ to SQL, where a
        /// disposed DataContext throws ObjectDisposedException.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
