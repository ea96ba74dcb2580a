/*
 * Base for controllers that pair a model with a view. The constructor writes the spawn point into
 * the model, and GetWorldPosition reports it unless a subclass overrides it.
 */
using UnityEngine;

public abstract class BaseController<M, V> where M : BaseModel where V : BaseView
{
	public BaseController(M model, V view, Transform spawnPoint)
	{
		this.m_model = model;
		this.m_view = view;
		this.m_model.SpawnPoint = spawnPoint;
	}

	public V m_view;

	public M m_model;

	public abstract void Update(float dt);

	public virtual Vector3 GetWorldPosition()
	{
		return this.m_model.SpawnPoint.position;
	}
}
